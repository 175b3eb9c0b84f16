/*
 * Exposes the slide-text link settings of the selected closed Bezier paths to a view as bindable
 * properties. Reads come from the first selected path's linked object and fall back to defaults
 * when there is none. Each setter routes through UpdateSlideTextLinks, which writes all three
 * settings to every selected path's link inside one undo commit. Where a link holds another kind
 * of object, a new SlideTextLinkedObject is created for it. Subscriptions to each link's update
 * event keep the view's four properties refreshed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Editor;
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    public class SlideTextLinkVM : NotifyPropertyChangedBase, ISlideTextLinkVM
    {
        /// <summary>
        /// Shared with the owner of the selection; only ClosedBezierPath items carry text links, so
        /// other elements are filtered out below.
        /// </summary>
        readonly ObservableCollection<ICanvasElement> _selectedElements;

        IEnumerable<ClosedBezierPath> SelectedElements =>
            _selectedElements.OfType<ClosedBezierPath>();

        IEnumerable<TextLink> TextLinks =>
            SelectedElements.Select(e => e.TextLink);

        /// <summary>
        /// Null when nothing is selected or the first path's link is not a slide-text link, so
        /// every getter below falls back to a default.
        /// </summary>
        SlideTextLinkedObject SlideTextLinkedObject =>
            (TextLinks.FirstOrDefault()?.LinkedObject as SlideTextLinkedObject);

        UndoStack UndoStack => SlideTextLinkedObject?.UndoStack;

        public SlideTargetSourceMode SlideTargetSourceMode =>
            SlideTextLinkedObject?.TargetSourceMode ?? SlideTargetSourceMode.Slide;

        public SlideTextSourceMode SlideTextSourceMode
        {
            get => SlideTextLinkedObject?.TextSourceMode ?? SlideTextSourceMode.FormattedText;
            set
            {
                // The other two values are read from the first selected link, so with paths whose
                // patterns are "A" then "B", changing the mode writes "A" to both.
                UpdateSlideTextLinks(value,
                                     PreserveNotesFormat,
                                     ElementMatchPattern,
                                     UndoActionTypes.Format_Edit_SlideLink_UpdateTextSource);
            }
        }

        public bool PreserveNotesFormat
        {
            get => SlideTextLinkedObject?.PreserveNotesFormat ?? false;
            set
            {
                UpdateSlideTextLinks(SlideTextSourceMode,
                                     value,
                                     ElementMatchPattern,
                                     UndoActionTypes.Format_Edit_SlideLink_TogglePreserveNotesFormat);
            }
        }

        public string ElementMatchPattern
        {
            get => SlideTextLinkedObject?.ElementMatchPattern ?? string.Empty;
            set
            {
                UpdateSlideTextLinks(SlideTextSourceMode,
                                     PreserveNotesFormat,
                                     value,
                                     UndoActionTypes.Format_Edit_SlideLink_UpdateMatchPattern);
            }
        }

        public SlideTextLinkVM(ObservableCollection<ICanvasElement> selectedElements)
        {
            _selectedElements = selectedElements;

            // Keeps LinkObjectUpdated subscriptions in step with the selection and raises change
            // notifications, since the first element and so every getter may now differ.
            _selectedElements.CollectionChanged += (s, e) =>
            {
                e.OldItems?.OfType<ClosedBezierPath>()
                 .ForEach(elem => elem.TextLink.LinkObjectUpdated -=
                    NotifyPropertyChanges);
                e.NewItems?.OfType<ClosedBezierPath>()
                 .ForEach(elem => { elem.TextLink.LinkObjectUpdated -= NotifyPropertyChanges; elem.TextLink.LinkObjectUpdated +=
                    NotifyPropertyChanges; });
                NotifyPropertyChanges();
            };
        }

        void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(SlideTargetSourceMode));
            OnPropertyChanged(nameof(SlideTextSourceMode));
            OnPropertyChanged(nameof(PreserveNotesFormat));
            OnPropertyChanged(nameof(ElementMatchPattern));
        }

        void UpdateSlideTextLinks(SlideTextSourceMode textSourceMode, bool preserveNotesFormat, string pattern,
                                  UndoActionTypes undoActionType)
        {
            // The undo stack comes from the first link's object; when that object is null, the
            // edits run without a commit.
            UndoStack?.BeginCommit(undoActionType.ToAction());
            foreach( TextLink link in TextLinks)
            {
                if( link.LinkedObject is SlideTextLinkedObject lo )
                {
                    lo.TextSourceMode = textSourceMode;
                    lo.PreserveNotesFormat = preserveNotesFormat;
                    lo.ElementMatchPattern = pattern;
                } 
                else 
                {
                    // Links holding no object or another kind get a fresh slide-text object,
                    // taking the target mode shown for the first selection (Slide by default).
                    link.LinkedObject = new SlideTextLinkedObject( this.SlideTargetSourceMode, textSourceMode, preserveNotesFormat, pattern );
                }
            }
            NotifyPropertyChanges();
            UndoStack?.EndCommit();
        }
    }
}
