/*
 * Declares a text link's settable PlaylistItemSource and ShowArrangement flag.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.UI.ViewModels
{
    public interface IPlaylistItemTextLinkVM
    {
        PlaylistItemSource PlaylistItemSource { get; set; }
        
        bool ShowArrangement { get; set; }
    }
}
