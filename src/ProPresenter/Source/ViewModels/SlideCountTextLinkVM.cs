/*
 * Exposes the slide count type of the selected paths' text links for editing. The getter reads the
 * first selected path's linked object. The setter writes the value to every selected link and
 * turns links of other kinds into slide-count links. Selection changes and link updates raise the
 * property change again so bindings refresh.
 */
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.UI.ViewModels;
using Pro.Editor;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;

namespace ProPresenter.ViewModels
{
    public class SlideCountTextLinkVM : NotifyPropertyChangedBase, ISlideCountTextLinkVM
    {
        private readonly ObservableCollection<ICanvasElement> _selectedElements;

        private IEnumerable<ClosedBezierPath> SelectedElements => _selectedElements.OfType<ClosedBezierPath>();

        private IEnumerable<TextLink> TextLinks => SelectedElements.Select(e => e.TextLink);

        private SlideCountTextLinkedObject SlideCountTextLinkedObject => TextLinks.FirstOrDefault()?.LinkedObject as SlideCountTextLinkedObject;

        private UndoStack UndoStack => SlideCountTextLinkedObject?.UndoStack;

        public SlideCountType SlideCountType
        {
            get
            {
                // Shows WorshipSlide when nothing is selected or when the first link is not a
                // slide-count link.
                return SlideCountTextLinkedObject?.SlideCountType ?? SlideCountType.WorshipSlide;
            }

            set
            {
                OnSlideCountTypeChanged(value);
            }
        }

        public SlideCountTextLinkVM(ObservableCollection<ICanvasElement> selectedElements)
        {
            _selectedElements = selectedElements;
            _selectedElements.CollectionChanged += (s, e) =>
            {
                e.OldItems?.OfType<ClosedBezierPath>().ForEach(elem => elem.TextLink.LinkObjectUpdated -= NotifyPropertyChanges);
                e.NewItems?.OfType<ClosedBezierPath>().ForEach(elem => { elem.TextLink.LinkObjectUpdated -= NotifyPropertyChanges; elem.TextLink.LinkObjectUpdated += NotifyPropertyChanges; });
                NotifyPropertyChanges();
            };
        }

        private void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(SlideCountType));
        }

        private void OnSlideCountTypeChanged(SlideCountType value)
        {
            // The undo stack is taken from the first link before any write, so if that link is not
            // a slide-count link, no commit is begun.
            UndoStack?.BeginCommit(UndoActionTypes.SlideCountLink_SlideCountType_Changed.ToAction(false));


            foreach (TextLink textLink in TextLinks)
            {
                if (textLink.LinkedObject is SlideCountTextLinkedObject slideCount)
                {
                    slideCount.SlideCountType = value;
                }
                else
                {
                    // A link of another kind is replaced outright by a new slide-count object
                    // built with the chosen type.
                    textLink.LinkedObject = new SlideCountTextLinkedObject(value);
                }
            }

            // Notification is raised before EndCommit, while the commit is still open.
            NotifyPropertyChanges();
            UndoStack?.EndCommit();
        }
    }
}
