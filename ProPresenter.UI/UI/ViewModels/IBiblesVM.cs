/*
 * Lets the main layout and the Bible views drive the working Bible presentation and its selected
 * cues and transitions. Commands enter references, choose libraries and templates, and trigger the
 * next, previous or a given slide. The two element-selection commands each take a slide element
 * paired with a Bible translation.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Pro.DO.Transitions;
using Pro.UI.Components;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Bibles;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Themes;
using ProPresenter.UI.Bibles;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The Bible view's view model, as the main layout and the Bible views know it.</summary>
    public partial interface IBiblesVM
    {
        BiblePresentation WorkingPresentation { get; }

        ObservableCollection<ArrangedCue> SelectedItems { get; }

        TransitionHandler TransitionHandler { get; }

        /// <summary>
        /// Takes the reference as typed text, beside the book, chapter and verse commands that take
        /// a SelectBibleReferenceCommandParameter.
        /// </summary>
        ICommand<string> UpdateReferenceTextCommand { get; }

        ICommand<Library> SelectLibraryCommand { get; }

        ICommand TriggerNextSlideCommand { get; }

        ICommand TriggerPreviousSlideCommand { get; }

        ICommand<ArrangedCue> TriggerSlideCommand { get; }

        ICommand<TemplateSlide> SelectTemplateCommand { get; }

        ICommand<SelectBibleReferenceCommandParameter> SelectBookCommand { get; }

        ICommand<SelectBibleReferenceCommandParameter> SelectChapterCommand { get; }

        ICommand<SelectBibleReferenceCommandParameter> SelectVerseCommand { get; }

        ICommand<(SlideElementBase element, BibleTranslation translation)> SelectVerseElementCommand { get; }

        ICommand<(SlideElementBase element, BibleTranslation translation)> SelectReferenceElementCommand { get; }
    }
}
