/*
 * Exposes the flash settings of the stage-message links on the selected closed Bezier paths as
 * bindable properties. Getters read the first selected path's StageMessageLinkedObject and default
 * to no flash and green. Each setter opens an undo commit, writes both values to every selected
 * link through UpdateStageMessageTextLinks, and closes the commit. Selection changes re-wire link
 * update subscriptions and refresh both properties.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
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
    public class StageMessageTextLinkVM : NotifyPropertyChangedBase, IStageMessageTextLinkVM
    {
        ObservableCollection<ICanvasElement> _selectedElements;

        IEnumerable<ClosedBezierPath> SelectedElements =>
            _selectedElements.OfType<ClosedBezierPath>();

        IEnumerable<TextLink> TextLinks =>
            SelectedElements.Select(e => e.TextLink);


        /// <summary>
        /// Null when the first selected link is missing or not a stage message, which also leaves
        /// UndoStack null so the setters make no commit.
        /// </summary>
        StageMessageLinkedObject StageMessageLinkedObject =>
            (TextLinks.FirstOrDefault()?.LinkedObject as StageMessageLinkedObject);

        UndoStack UndoStack => StageMessageLinkedObject?.UndoStack;



        public bool ShouldFlash
        {
            get => StageMessageLinkedObject?.ShouldFlash ?? false;
            set
            {
                UndoStack?.BeginCommit(new TaggedUndoAction<UndoActionTypes>(UndoActionTypes.Format_Edit_StageMessageLink_ToggleFlash, false));
                // Passes the current FlashColor, read from the first link, so every selected link
                // ends up with that colour too.
                UpdateStageMessageTextLinks(value, FlashColor);
                UndoStack?.EndCommit();
            }
        }

        public Color FlashColor
        {
            get => StageMessageLinkedObject?.FlashColor ?? Colors.Green;
            set
            {
                UndoStack?.BeginCommit(new TaggedUndoAction<UndoActionTypes>(UndoActionTypes.Format_Edit_StageMessageLink_UpdateFlashColor, false));
                UpdateStageMessageTextLinks(ShouldFlash, value);
                UndoStack?.EndCommit(null, null, false);
            }
        }

        public StageMessageTextLinkVM(ObservableCollection<ICanvasElement> selectedElements)
        {
            _selectedElements = selectedElements;

            _selectedElements.CollectionChanged += (s, e) =>
            {
                e.OldItems?.OfType<ClosedBezierPath>()
                 .ForEach(elem => elem.TextLink.LinkObjectUpdated -=
                    NotifyPropertyChanges);
                // Unsubscribing first keeps a re-added element from being subscribed twice.
                e.NewItems?.OfType<ClosedBezierPath>()
                 .ForEach(elem => { elem.TextLink.LinkObjectUpdated -= NotifyPropertyChanges; elem.TextLink.LinkObjectUpdated +=
                    NotifyPropertyChanges; });
                NotifyPropertyChanges();
            };
        }

        private void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(ShouldFlash));
            OnPropertyChanged(nameof(FlashColor));
        }

        void UpdateStageMessageTextLinks(bool shouldFlash, Color flashColor)
        {
            foreach (var link in TextLinks)
            {
                // Checks the link's type tag rather than the object's class; a null LinkedObject
                // fails this test and goes to the else branch.
                if (link.LinkedObject?.LinkedTextType == LinkedTextType.StageMessage)
                {
                    var lo = (StageMessageLinkedObject)link.LinkedObject;
                    lo.ShouldFlash = shouldFlash;
                    lo.FlashColor = flashColor;
                }
                else
                {
                    // Replaces any other linked object with a new stage-message object carrying
                    // only the two flash settings.
                    link.LinkedObject = new StageMessageLinkedObject
                    {
                        ShouldFlash = shouldFlash,
                        FlashColor = flashColor,
                    };
                }
            }
            // Refreshes both properties so the view picks up the values just written to the model
            // objects.
            NotifyPropertyChanges();
        }
    }
}
