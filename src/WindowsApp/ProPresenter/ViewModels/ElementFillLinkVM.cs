/*
 * Lets a user link the fill of the selected closed bezier paths to another path on the same slide.
 * The shared selection collection supplies the paths each edit changes. SelectedSlide supplies the
 * candidate paths and the undo stack. Changes to the selection, to the slide's element list or to
 * any element's Fill raise notifications for LinkableElements and LinkedElement, so bound views
 * re-read both. SelectedSlide should be set before editing, because without a slide there are no
 * candidates and edits are not committed for undo.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Editor;
using ProPresenter.DO;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.UI.ViewModels;
//using ProPresenter.UI.ViewModels.Localization;
using ProPresenter.DO.Preferences;
using System.Windows;
//using ProPresenter.DO.DataStructures;
//using Pro.Common.Extensions;
using Pro.Common.Utility;
using ProPresenter.Controller.Outputs;
//using ProPresenter.DO.DataSource;
using Pro.UI.Components;

namespace ProPresenter.ViewModels
{
    public class ElementFillLinkVM : NotifyPropertyChangedBase, IElementFillLinkVM
    {
        private readonly ObservableCollection<ICanvasElement> _selectedCanvasElements;
        /// <summary>
        /// Items in the selection that are not paths are ignored, so FirstElement is null when no
        /// path is selected.
        /// </summary>
        private IEnumerable<ClosedBezierPath> SelectedElements => _selectedCanvasElements.OfType<ClosedBezierPath>();
        public ClosedBezierPath FirstElement => SelectedElements.FirstOrDefault();

        private UndoStack UndoStack => SelectedSlide?.UndoStack;

        private CustomSlide _selectedSlide;

        /// <summary>
        /// Null when no slide is set. A path whose LinkedObject is null still qualifies, since null
        /// differs from Element; only paths whose own fill already links to an element are left
        /// out.
        /// </summary>
        public IEnumerable<ClosedBezierPath> LinkableElements => SelectedSlide?.Elements.OfType<ClosedBezierPath>().Where(e => e.FillLink.LinkedObject?.LinkedFillType != LinkedFillType.Element);
        public CustomSlide SelectedSlide
        {
            get { return _selectedSlide; }
            set
            {
                // The callback moves the handlers from the old slide to the new one, so this view
                // model stops reacting to elements of a slide it no longer shows.
                SetValue(nameof(SelectedSlide), ref _selectedSlide, value, (o, n) =>
                {
                    if (o != null)
                    {
                        o.Elements.CollectionChanged -= SlideElementCollectionChanged;
                        o.Elements.ForEach(e => e.PropertyChanged -= ElementPropertyChanged);
                    }

                    if (n != null)
                    {
                        n.Elements.CollectionChanged += SlideElementCollectionChanged;
                        n.Elements.ForEach(e => e.PropertyChanged += ElementPropertyChanged);
                    }
                });
            }
        }

        public ClosedBezierPath LinkedElement
        {
            // Reads only the first selected path, and yields null when that path has no element
            // link.
            get { return (FirstElement?.FillLink.LinkedObject as ElementLinkedFillObject)?.Element; }
            set
            {
                // All changes made by the loop are grouped into one EditElementFillLink commit on
                // the slide's undo stack; with no slide the edit still happens but nothing is
                // committed.
                UndoStack?.BeginCommit(UndoActionTypes.EditElementFillLink.ToAction());
                foreach (var element in SelectedElements)
                {
                    // A path already linked to an element keeps its link object and only gets a
                    // new target; any other path has its link replaced by a new
                    // ElementLinkedFillObject.
                    if (element.FillLink.LinkedObject?.LinkedFillType == LinkedFillType.Element)
                        (element.FillLink.LinkedObject as ElementLinkedFillObject).Element = value;
                    else
                        element.FillLink.LinkedObject = new ElementLinkedFillObject(value);
                }
                OnPropertyChanged(nameof(LinkedElement));
                UndoStack?.EndCommit();
            }
        }

        /// <summary>
        /// A new command is built on each read, and it can execute only while the slide has at
        /// least one linkable path.
        /// </summary>
        public ICommand<ClosedBezierPath> SelectElementCommand => new RelayCommand<ClosedBezierPath>(p => LinkedElement = p, p => LinkableElements?.Any() == true);

        public ElementFillLinkVM(ObservableCollection<ICanvasElement> selectedCanvasElements)
        {
            _selectedCanvasElements = selectedCanvasElements;

            _selectedCanvasElements.CollectionChanged += (s, e) =>
            {
                NotifyPropertyChanges();
            };
        }

        private void SlideElementCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            e.OldItems?.OfType<ClosedBezierPath>().ForEach(p => p.PropertyChanged -= ElementPropertyChanged);
            // Removing the handler before adding it keeps a path that is added again from getting
            // the handler twice.
            e.NewItems?.OfType<ClosedBezierPath>().ForEach(p => { p.PropertyChanged -= ElementPropertyChanged; p.PropertyChanged += ElementPropertyChanged; });
            NotifyPropertyChanges();
        }

        private void ElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Fill changes are acted on, because the fill link decides whether a path is
            // linkable and what it links to.
            if(e.PropertyName == nameof(SlideElementBase.Fill))
                NotifyPropertyChanges();
        }
        private void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(LinkableElements));
            OnPropertyChanged(nameof(LinkedElement));
        }
    }
}
