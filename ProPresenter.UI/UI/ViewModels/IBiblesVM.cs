using System.Windows.Input;
using Pro.UI.Components;
using ProPresenter.DO.Bibles;
using ProPresenter.UI.Bibles;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The Bible view's view model, as the main layout and the Bible views know it.</summary>
    public partial interface IBiblesVM
    {
        BiblePresentation WorkingPresentation { get; }

        ICommand TriggerNextSlideCommand { get; }

        ICommand TriggerPreviousSlideCommand { get; }

        ICommand<SelectBibleReferenceCommandParameter> SelectBookCommand { get; }

        ICommand<SelectBibleReferenceCommandParameter> SelectChapterCommand { get; }

        ICommand<SelectBibleReferenceCommandParameter> SelectVerseCommand { get; }
    }
}
