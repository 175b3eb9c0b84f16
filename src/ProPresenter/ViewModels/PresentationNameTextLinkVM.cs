/*
 * Binds the presentation-name source of the selected shapes' text links. It reads the first
 * ClosedBezierPath's linked object and writes the chosen source to every selected link inside a
 * commit on that object's undo stack. Selection changes and LinkObjectUpdated events re-raise
 * SourceType.
 */
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Editor;
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.UI.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ProPresenter.ViewModels
{
    public class PresentationNameTextLinkVM : NotifyPropertyChangedBase, IPresentationNameTextLinkVM
    {
        /// <summary>
        /// The collection is owned by the caller and shared; this class only subscribes to its
        /// changes.
        /// </summary>
        private readonly ObservableCollection<ICanvasElement> _selectedElements;

        private IEnumerable<ClosedBezierPath> SelectedElements => _selectedElements.OfType<ClosedBezierPath>();

        private IEnumerable<TextLink> TextLinks => SelectedElements.Select(e => e.TextLink);

        /// <summary>
        /// Null when nothing suitable is selected or the first link holds another type. SourceType
        /// then reads as PresentationName and the setter runs with no commit.
        /// </summary>
        private PresentationNameLinkedObject PresentationNameLinkedObject => TextLinks.FirstOrDefault()?.LinkedObject as PresentationNameLinkedObject;

        private UndoStack UndoStack => PresentationNameLinkedObject?.UndoStack;

        public SourceType SourceType
        {
            get => PresentationNameLinkedObject?.Source ?? SourceType.PresentationName;
            set
            {
                UndoStack?.BeginCommit(UndoActionTypes.TimerSourceUpdated.ToAction());
                UpdatePresentationLinks(value);
                UndoStack?.EndCommit();
            }
        }

        public PresentationNameTextLinkVM(ObservableCollection<ICanvasElement> selectedElements)
        {
            _selectedElements = selectedElements;

            _selectedElements.CollectionChanged += (s, e) =>
            {
                e.OldItems?.OfType<ClosedBezierPath>().ForEach(elem => elem.TextLink.LinkObjectUpdated -= NotifyPropertyChanges);
                // The handler is removed before it is added so a re-added element never gets two
                // subscriptions.
                e.NewItems?.OfType<ClosedBezierPath>().ForEach(elem => { elem.TextLink.LinkObjectUpdated -= NotifyPropertyChanges; elem.TextLink.LinkObjectUpdated += NotifyPropertyChanges; });

                NotifyPropertyChanges();
            };
        }

        private void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(SourceType));
        }

        private void UpdatePresentationLinks(SourceType sourceType)
        {
            foreach (var link in TextLinks)
            {
                if (link.LinkedObject is PresentationNameLinkedObject obj)
                {
                    obj.Source = sourceType;
                }
                else
                {
                    // A link holding another linked object type loses it and receives a new object
                    // built from the source alone.
                    link.LinkedObject = new PresentationNameLinkedObject(sourceType);
                }
            }

            NotifyPropertyChanges();
        }
    }
}
