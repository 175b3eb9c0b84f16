using System.ComponentModel;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The preview of the selected quick search result.</summary>
    public interface IQuickSearchPreviewVM : INotifyPropertyChanged
    {
        bool ShowPreview { get; }
        string Title { get; }
        string Subtitle1 { get; }
        string ID { get; }
        string Content { get; }
        ISearchCommandVM[] CommandVMs { get; }
    }
}
