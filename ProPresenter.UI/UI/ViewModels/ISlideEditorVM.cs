/*
 * Observable collections let listeners follow the slide list and three selection levels: slides,
 * slide elements and canvas elements. Scalar members such as EditMode are reported through
 * PropertyChanged.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Pro.Common.Collections;
using Pro.Editor;
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>A slide editor (presentations, templates, masks), as the other views see it.</summary>
    public partial interface ISlideEditorVM : INotifyPropertyChanged
    {
        EditMode EditMode { get; }
        ObservableCollection<CustomSlide> Slides { get; }
        /// <summary>
        /// Unlike the other collections, SelectedSlides uses the project's
        /// ImmutableObservableCollection type.
        /// </summary>
        ImmutableObservableCollection<CustomSlide> SelectedSlides { get; }
        ObservableCollection<SlideElementBase> SelectedSlideElements { get; }
        ObservableCollection<ICanvasElement> SelectedCanvasElements { get; }
    }
}
