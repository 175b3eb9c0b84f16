/*
 * Binding surface for an RSS feed text link: content mode, feed URL and text delimiter.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.UI.ViewModels
{
    public interface IRssFeedLinkVM
    {
        RssFeedContentMode ContentMode { get; set; }
        
        string Url { get; set; }
        
        string TextDelimiter { get; set; }
    }
}
