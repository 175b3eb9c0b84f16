/*
 * Exposes the target source mode of image fill links on the selected closed Bezier paths, ignoring
 * other selected element types. Reading takes the mode from the first selected path only. Writing
 * applies it to every selected path inside one undo commit on the first path's undo stack.
 * Whenever the shared selection collection changes, the mode property is re-announced so bindings
 * re-read it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Editor;
using Pro.UI.Components;
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    /// <summary>
    /// View Model for the <see cref="SlideImageLinkVM"/>
    /// </summary>
    public class SlideImageLinkVM : NotifyPropertyChangedBase, ISlideImageLinkVM
    {
        private ObservableCollection<ICanvasElement> _selectedCanvasElements;

        /// <summary>
        /// Gets the selected Elements
        /// </summary>
        private IEnumerable<ClosedBezierPath> SelectedElements => _selectedCanvasElements.OfType<ClosedBezierPath>();

        /// <summary>
        /// Reads come from this element, so a mixed selection reports only the first path's mode.
        /// </summary>
        private ClosedBezierPath FirstElement => SelectedElements.FirstOrDefault();

        /// <summary>
        /// With no path selected this is null, so the setter skips undo grouping; the loop then has
        /// nothing to change.
        /// </summary>
        private UndoStack UndoStack => FirstElement?.UndoStack;

        /// <summary>
        /// Gets or sets the Target Source Mode
        /// </summary>
        public SlideTargetSourceMode SlideTargetSourceMode
        {
            // Falls back to ShowPreview when nothing is selected or the first path's link is not a
            // SlideImageLinkedObject.
            get => (FirstElement?.FillLink.LinkedObject as SlideImageLinkedObject)?.TargetSourceMode ?? SlideTargetSourceMode.ShowPreview;
            set
            {
                // start undo action
                UndoStack?.BeginCommit(UndoActionTypes.ChangeImageFillLinkTargetSourceMode.ToAction());
                foreach (var element in SelectedElements)
                {
                    // Image links keep their object and only change mode; a null or other link
                    // type is replaced with a new image link using the chosen mode.
                    if (element.FillLink.LinkedObject?.LinkedFillType == LinkedFillType.Image)
                    {
                        (element.FillLink.LinkedObject as SlideImageLinkedObject).TargetSourceMode = value;
                    }
                    else
                    {
                        element.FillLink.LinkedObject = new SlideImageLinkedObject(value);
                    }
                }
                // Closes the group opened above, so a change across several paths undoes in one
                // step.
                UndoStack?.EndCommit();
                OnPropertyChanged(nameof(SlideTargetSourceMode));
            }
        }

        /// <summary>
        /// Gets the Slide background fill image command
        /// </summary>
        public ICommand<SlideTargetSourceMode> SlideImageFillCommand
        {
            // Routes the command parameter through the setter, so undo grouping and notification
            // still apply.
            get { return new RelayCommand<SlideTargetSourceMode>(m => { SlideTargetSourceMode = m; }); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SlideImageLinkVM"/> class.
        /// </summary>
        /// <param name="selectedCanvasElements"></param>
        public SlideImageLinkVM(ObservableCollection<ICanvasElement> selectedCanvasElements)
        {
            _selectedCanvasElements = selectedCanvasElements;
            // A new selection may have a different first path, so the mode must be re-read.
            _selectedCanvasElements.CollectionChanged += (s, e) =>
            {
                NotifyPropertyChanges();
            };
        }

        private void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(SlideTargetSourceMode));
        }
    }
}
