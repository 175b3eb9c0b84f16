/*
 * Chooses the kind of source that the fill of the selected closed bezier paths is linked to, and
 * owns one child view model per link kind. All the children share the same selection collection.
 * Setting LinkedFillType creates a fresh link object of that kind on each selected path not
 * already using it, inside a single undo commit. Selection changes and each selected path's
 * LinkObjectUpdated event raise LinkedFillType notifications, so the view follows the first
 * selected path. SelectedSlide supplies the undo stack and is forwarded only to the element-link
 * child.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
//using Pro.Common.Media;
using Pro.Editor;
using ProPresenter.DO;
//using ProPresenter.DO.DataStructures;
using static ProPresenter.DO.DataVault;
//using ProPresenter.DO.Groups;
//using ProPresenter.DO.MediaSource;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Links;
using ProPresenter.UI.ViewModels;
//using ProPresenter.UI.ViewModels.Localization;
//using Pro.Common.Diagnostics;
using ProPresenter.Rendering;

namespace ProPresenter.ViewModels
{
    public class FillLinkVM : NotifyPropertyChangedBase, IFillLinkVM
    {
        private readonly ObservableCollection<ICanvasElement> _selectedCanvasElements;
        private CustomSlide _selectedSlide;
        private IEnumerable<ClosedBezierPath> SelectedElements => _selectedCanvasElements.OfType<ClosedBezierPath>();
        /// <summary>
        /// Drives what LinkedFillType reports; it is null when the selection holds no path.
        /// </summary>
        private ClosedBezierPath FirstElement => SelectedElements.FirstOrDefault();

        private UndoStack UndoStack => SelectedSlide?.UndoStack;

        public IElementFillLinkVM ElementFillLinkVM { get; }
        public IOutputScreenLinkVM OutputScreenLinkVM { get; }
        public ISlideImageLinkVM SlideImageLinkVM { get; }
        public IPCOLinkVM PCOLinkVM { get; }
        public IGroupColorFillLinkVM GroupColorFillLinkVM { get; }
        public ISlideLabelColorFillLinkVM SlideLabelColorFillLinkVM { get; }

        public CustomSlide SelectedSlide
        {
            get { return _selectedSlide; }
            set
            {
                // Only the element-link child receives the slide, which it uses to list other
                // paths on that slide as link targets.
                SetValue(nameof(SelectedSlide), ref _selectedSlide, value, (o, n) => { ElementFillLinkVM.SelectedSlide = n; });
            }
        }
        /// <summary>
        /// This is the current edit mode.
        /// </summary>
        public EditMode EditMode { get; set; }
        public LinkedFillType LinkedFillType
        {
            // Reports None both when no path is selected and when the first path has no link
            // object.
            get { return FirstElement?.FillLink.LinkedObject?.LinkedFillType ?? LinkedFillType.None; }
            set
            {
                // Compares against the first selected path only; if that path already has this
                // kind, nothing changes and no commit is opened.
                if (FirstElement?.FillLink.LinkedObject?.LinkedFillType == value) return;
                UndoStack?.BeginCommit(UndoActionTypes.EditFillLink.ToAction());
                // None is excluded here because GenerateLinkedObject has no case for it and would
                // throw.
                if (value != LinkedFillType.None)
                {
                    // Paths already of the requested kind keep their existing link object and its
                    // settings. For example, if the first path links to PCO and the second to
                    // Element, choosing Element replaces only the first path's link.
                    SelectedElements.Where(e => e.FillLink.LinkedObject?.LinkedFillType != value)
                        .ForEach(e => e.FillLink.LinkedObject = GenerateLinkedObject(value));
                }
                OnPropertyChanged(nameof(LinkedFillType));
                UndoStack?.EndCommit();
            }
        }

        /// <summary>
        /// A new command is built on each read, and it has no execute condition.
        /// </summary>
        public Pro.UI.Components.ICommand<LinkedFillType> SetLinkedFillCommand => new Pro.UI.Components.RelayCommand<LinkedFillType>(l => LinkedFillType = l);

        public FillLinkVM(ObservableCollection<ICanvasElement> selectedCanvasElements)
        {
            _selectedCanvasElements = selectedCanvasElements;

            // Keeps one LinkObjectUpdated handler on each selected path. The handler is removed
            // when a path leaves the selection, and removed then re-added when a path enters, so a
            // repeated add does not double it.
            _selectedCanvasElements.CollectionChanged += (s, e) =>
            {
                e.OldItems?.OfType<ClosedBezierPath>().ForEach(p => p.FillLink.LinkObjectUpdated -= NotifyPropertyChanges);
                e.NewItems?.OfType<ClosedBezierPath>().ForEach(p => { p.FillLink.LinkObjectUpdated -= NotifyPropertyChanges; p.FillLink.LinkObjectUpdated += NotifyPropertyChanges; });
                NotifyPropertyChanges();
            };

            // All six children are handed the same collection instance, so they work on one shared
            // selection.
            ElementFillLinkVM = new ElementFillLinkVM(selectedCanvasElements);
            OutputScreenLinkVM = new OutputScreenLinkVM(selectedCanvasElements);
            SlideImageLinkVM = new SlideImageLinkVM(selectedCanvasElements);
            PCOLinkVM = new PCOLinkVM(selectedCanvasElements);
            GroupColorFillLinkVM = new GroupColorFillLinkVM(selectedCanvasElements);
            SlideLabelColorFillLinkVM = new SlideLabelColorFillLinkVM(selectedCanvasElements);
        }

        /// <summary>
        /// Each call returns a new object, so the paths updated in one edit never share a link
        /// object.
        /// </summary>
        private ILinkedFillObject GenerateLinkedObject(LinkedFillType type)
        {
            switch (type)
            {
                case LinkedFillType.ChordChartSlide:
                    return new ChordChartLinkedObject();
                case LinkedFillType.Element:
                    return new ElementLinkedFillObject();
                case LinkedFillType.OutputScreen:
                    // Targets the first audience screen arrangement, or null when that collection
                    // is empty.
                    return new OutputScreenLinkedObject(OutputVault.AudienceScreenArrangementCollection.FirstOrDefault());
                case LinkedFillType.PCO:
                    return new DO.PCO.PCOLiveLinkedObject();
                case LinkedFillType.SlideImage:
                    // Slide image links start in Slide source mode.
                    return new SlideImageLinkedObject(SlideTargetSourceMode.Slide);
                case LinkedFillType.PresentationGroupColor:
                    return new GroupColorLinkedObject();
                case LinkedFillType.SlideGroupLabelColor:
                    return new SlideLabelColorLinkedObject();
                case LinkedFillType.MediaCaptureStatus:
                    return new CaptureStatusColorLinkedObject();
                default:
                    // Reached for None and for any kind that has no case above.
                    throw new NotSupportedException("Unknown linked object type");
            }
        }
        private void NotifyPropertyChanges()
        {
            // Only LinkedFillType is raised here; the child view models raise their own
            // notifications.
            OnPropertyChanged(nameof(LinkedFillType));
        }
    }
}
