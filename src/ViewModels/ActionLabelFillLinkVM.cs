/*
 * Four view models let an editor set one link setting on every selected closed Bezier path at
 * once: a slide-label source for a text or fill link, or a group source for a fill colour or text
 * link. Each one reads its value from the first selected path's link object. It writes by walking
 * every selected path and either editing a link object of the expected type in place or replacing
 * the path's link object with a new one, inside one undo commit. The models share the caller's
 * selection collection and re-raise their property when the selection changes or a hooked link
 * reports an update: fill link updates for three models, text link updates for the group name
 * model.
 */
using Pro.Common.Components.Reversibility;
using Pro.Editor;
using ProPresenter.DO;
using ProPresenter.DO.Slide.Links;
using ProPresenter.UI.ViewModels;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Collections;
using Pro.Common.Components;
using System.Collections.ObjectModel;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.ViewModels
{
    public class SlideLabelTextLinkVM : NotifyPropertyChangedBase, ISlideLabelTextLinkVM
    {
        /// <summary>
        /// Held by reference, not copied, so the lazy properties below always see the current
        /// selection.
        /// </summary>
        private readonly ObservableCollection<ICanvasElement> _selectedElements;

        /// <summary>
        /// These properties are lazy queries that run again on every read. Items that are not
        /// ClosedBezierPath are ignored, and an empty result makes the value getter fall back to
        /// its default.
        /// </summary>
        private IEnumerable<ClosedBezierPath> SelectedElements => _selectedElements.OfType<ClosedBezierPath>();
        private IEnumerable<TextLink> TextLinks => SelectedElements.Select(e => e.TextLink);
        /// <summary>
        /// Only the first selected path decides the shown value and the undo stack. If its text
        /// link holds some other linked object type, this is null.
        /// </summary>
        private SlideLabelTextLinkedObject SlideLabelTextLinkedObject => TextLinks.FirstOrDefault()?.LinkedObject as SlideLabelTextLinkedObject;
        private UndoStack UndoStack => SlideLabelTextLinkedObject?.UndoStack;

        /// <summary>
        /// Reads TargetClipLabel with no selection or when the first link is of another type.
        /// Assigning rewrites every selected link.
        /// </summary>
        public SlideTargetSourceMode TargetSource
        {
            get => SlideLabelTextLinkedObject?.TargetSource ?? SlideTargetSourceMode.TargetClipLabel;
            set => OnTargetSourceChanged(value);
        }

        public SlideLabelTextLinkVM(ObservableCollection<ICanvasElement> selectedElements)
        {
            _selectedElements = selectedElements;
            // Each added path's fill link update event is hooked so that edits made elsewhere
            // refresh TargetSource. Removed paths are unhooked.
            _selectedElements.CollectionChanged += (s, e) =>
                                                   {
                                                       e.OldItems?.OfType<ClosedBezierPath>().ForEach(elem => elem.FillLink.LinkObjectUpdated -= NotifyPropertyChanges);
                                                       // Removing before adding keeps this handler attached
                                                       // at most once when the same path is added again.
                                                       e.NewItems?.OfType<ClosedBezierPath>().ForEach(elem => { elem.FillLink.LinkObjectUpdated -= NotifyPropertyChanges; elem.FillLink.LinkObjectUpdated += NotifyPropertyChanges; });
                                                       // Raised for every collection change, because the
                                                       // first path, and so the shown value, may have
                                                       // changed.
                                                       NotifyPropertyChanges();
                                                   };
        }

        private void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(TargetSource));
        }

        private void OnTargetSourceChanged(SlideTargetSourceMode value)
        {
            // One commit groups all the per-link edits so that a single undo reverts the whole
            // selection. When UndoStack is null, Begin and End are both skipped.
            UndoStack?.BeginCommit(UndoActionTypes.SlideLabelTextLinkUpdated.ToAction());

            foreach (var textLink in TextLinks)
            {
                // Example: with path A already holding a slide label object and path B holding
                // another link kind, choosing a new mode changes A's object in place and gives B a
                // new SlideLabelTextLinkedObject.
                if (textLink.LinkedObject is SlideLabelTextLinkedObject slideLabelLinkedObject)
                {
                    slideLabelLinkedObject.TargetSource = value;
                }
                else
                {
                    textLink.LinkedObject = new SlideLabelTextLinkedObject(value);
                }
            }

            UndoStack?.EndCommit();
            // Raised after the commit so that bindings read the values just written.
            NotifyPropertyChanges();
        }
    }

    /// <summary>
    /// Same first-path read and per-link rewrite as the text model, but applied to FillLink with
    /// SlideLabelColorLinkedObject and its own undo action type.
    /// </summary>
    public class SlideLabelColorFillLinkVM : NotifyPropertyChangedBase, ISlideLabelColorFillLinkVM
    {
        private readonly ObservableCollection<ICanvasElement> _selectedElements;
        

        private IEnumerable<ClosedBezierPath> SelectedElements => _selectedElements.OfType<ClosedBezierPath>();
        private IEnumerable<FillLink> FillLinks => SelectedElements.Select(e => e.FillLink);
        /// <summary>
        /// A first path whose fill link holds another object type yields null here, so TargetSource
        /// reads TargetClipLabel.
        /// </summary>
        private SlideLabelColorLinkedObject SlideLabelColorLinkedObject => FillLinks.FirstOrDefault()?.LinkedObject as SlideLabelColorLinkedObject;
        private UndoStack UndoStack => SlideLabelColorLinkedObject?.UndoStack;

        public SlideTargetSourceMode TargetSource
        {
            get => SlideLabelColorLinkedObject?.TargetSource ?? SlideTargetSourceMode.TargetClipLabel;
            set => OnTargetSourceChanged(value);
        }

        public SlideLabelColorFillLinkVM(ObservableCollection<ICanvasElement> selectedElements)
        {
            _selectedElements = selectedElements;
            _selectedElements.CollectionChanged += (s, e) =>
                                                   {
                                                       e.OldItems?.OfType<ClosedBezierPath>().ForEach(elem => elem.FillLink.LinkObjectUpdated -= NotifyPropertyChanges);
                                                       e.NewItems?.OfType<ClosedBezierPath>().ForEach(elem => { elem.FillLink.LinkObjectUpdated -= NotifyPropertyChanges; elem.FillLink.LinkObjectUpdated += NotifyPropertyChanges; });
                                                       NotifyPropertyChanges();
                                                   };
        }

        private void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(TargetSource));
        }

        private void OnTargetSourceChanged(SlideTargetSourceMode value)
        {
            UndoStack?.BeginCommit(UndoActionTypes.SlideLabelFillLinkUpdated.ToAction());

            foreach (var fillLink in FillLinks)
            {
                // Paths whose fill link already carries a label colour object keep that object.
                // Other paths get a new object built with the chosen mode.
                if (fillLink.LinkedObject is SlideLabelColorLinkedObject labelColorLinkedObject)
                {
                    labelColorLinkedObject.TargetSource = value;
                }
                else
                {
                    fillLink.LinkedObject =  new SlideLabelColorLinkedObject(value);
                }
            }

            UndoStack?.EndCommit();
            NotifyPropertyChanges();
        }
    }

    /// <summary>
    /// Same pattern as the slide label models, driven by GroupSource on the fill link's
    /// GroupColorLinkedObject.
    /// </summary>
    public class GroupColorFillLinkVM : NotifyPropertyChangedBase, IGroupColorFillLinkVM
    {
        private readonly ObservableCollection<ICanvasElement> _selectedElements;
        
        private IEnumerable<ClosedBezierPath> SelectedElements => _selectedElements.OfType<ClosedBezierPath>();
        private IEnumerable<FillLink> FillLinks => SelectedElements.Select(e => e.FillLink);
        private GroupColorLinkedObject GroupNameLinkedObject => FillLinks.FirstOrDefault()?.LinkedObject as GroupColorLinkedObject;
        private UndoStack UndoStack => GroupNameLinkedObject?.UndoStack;

        public GroupSourceType GroupSource
        {
            // Falls back to HighlightColor, whereas the group name model falls back to GroupName.
            get => GroupNameLinkedObject?.GroupSource ?? GroupSourceType.HighlightColor;
            set => OnGroupSourceChanged(value);
        }

        public GroupColorFillLinkVM(ObservableCollection<ICanvasElement> selectedElements)
        {
            _selectedElements = selectedElements;
            _selectedElements.CollectionChanged += (s, e) =>
                                                   {
                                                       e.OldItems?.OfType<ClosedBezierPath>().ForEach(elem => elem.FillLink.LinkObjectUpdated -= NotifyPropertyChanges);
                                                       e.NewItems?.OfType<ClosedBezierPath>().ForEach(elem => { elem.FillLink.LinkObjectUpdated -= NotifyPropertyChanges; elem.FillLink.LinkObjectUpdated += NotifyPropertyChanges; });
                                                       NotifyPropertyChanges();
                                                   };
        }

        private void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(GroupSource));
        }

        private void OnGroupSourceChanged(GroupSourceType value)
        {
            UndoStack?.BeginCommit(UndoActionTypes.GroupFillLinkUpdated.ToAction());

            foreach (var fillLink in FillLinks)
            {
                // Existing group colour objects are kept and any other linked object is replaced,
                // so a mixed selection ends up with one object type.
                if (fillLink.LinkedObject is GroupColorLinkedObject groupColorLinkedObject)
                {
                    groupColorLinkedObject.GroupSource = value;
                }
                else
                {
                    fillLink.LinkedObject =  new GroupColorLinkedObject(value);
                }
            }

            UndoStack?.EndCommit();
            NotifyPropertyChanges();
        }
    }

    /// <summary>
    /// Group name variant for text links. Unlike the other three models, it hooks TextLink updates
    /// and opens the commit in the setter rather than in the update helper.
    /// </summary>
    public class GroupNameTextLinkVM : NotifyPropertyChangedBase, IGroupNameTextLinkVM
    {
        private ObservableCollection<ICanvasElement> _selectedElements;
        
        private IEnumerable<ClosedBezierPath> SelectedElements => _selectedElements.OfType<ClosedBezierPath>();
        private IEnumerable<TextLink> TextLinks => SelectedElements.Select(e => e.TextLink);
        private GroupNameLinkedObject GroupNameLinkedObject => TextLinks.FirstOrDefault()?.LinkedObject as GroupNameLinkedObject;
        private UndoStack UndoStack => GroupNameLinkedObject?.UndoStack;

        public GroupSourceType GroupSource
        {
            get => GroupNameLinkedObject?.GroupSource ?? GroupSourceType.GroupName;
            set
            {
                // The helper raises GroupSource before EndCommit runs, so bindings refresh while
                // the commit is still open.
                UndoStack?.BeginCommit(UndoActionTypes.GroupNameLinkUpdated.ToAction());
                UpdateGroupNameLinks(value);
                UndoStack?.EndCommit();
            }
        }

        public GroupNameTextLinkVM(ObservableCollection<ICanvasElement> selectedElements)
        {
            _selectedElements = selectedElements;
            _selectedElements.CollectionChanged += (s, e) =>
                                                   {
                                                       e.OldItems?.OfType<ClosedBezierPath>().ForEach(elem => elem.TextLink.LinkObjectUpdated -= NotifyPropertyChanges);
                                                       // Text link updates are hooked here, matching the
                                                       // links this model writes.
                                                       e.NewItems?.OfType<ClosedBezierPath>().ForEach(elem => { elem.TextLink.LinkObjectUpdated -= NotifyPropertyChanges; elem.TextLink.LinkObjectUpdated += NotifyPropertyChanges; });
                                                       NotifyPropertyChanges();
                                                   };
        }

        private void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(GroupSource));
        }

        private void UpdateGroupNameLinks(GroupSourceType value)
        {
            foreach (var textLink in TextLinks)
            {
                if (textLink.LinkedObject is GroupNameLinkedObject groupNameLinkedObject)
                {
                    groupNameLinkedObject.GroupSource = value;
                }
                else
                {
                    // The mode is set through an object initializer rather than a constructor
                    // argument.
                    textLink.LinkedObject = new GroupNameLinkedObject { GroupSource = value };
                }
            }
            NotifyPropertyChanges();
        }
    }
}
