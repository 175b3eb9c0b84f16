using System.Collections.ObjectModel;
using System.ComponentModel;
using Pro.Common.Collections;
using Pro.Editor;
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>A slide editor (presentations, themes, masks), as the other views see it.</summary>
    public interface ISlideEditorVM : INotifyPropertyChanged
    {
        EditMode EditMode { get; }

        ImmutableObservableCollection<CustomSlide> SelectedSlides { get; }

        ObservableCollection<ICanvasElement> SelectedCanvasElements { get; }
    }
}
