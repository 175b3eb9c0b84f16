/*
 * Slide text link settings with change notification. The target source is read-only here, while
 * the text source, notes formatting and element match pattern can be set.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.UI.ViewModels
{
    public interface ISlideTextLinkVM : System.ComponentModel.INotifyPropertyChanged
    {
        SlideTargetSourceMode SlideTargetSourceMode { get; }

        SlideTextSourceMode SlideTextSourceMode { get; set; }

        bool PreserveNotesFormat { get; set; }

        string ElementMatchPattern { get; set; }
    }
}
