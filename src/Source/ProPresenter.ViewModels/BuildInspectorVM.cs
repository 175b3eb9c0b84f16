using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Common.Time;
using Pro.Common.Utility;
using Pro.DO.Transitions;
using Pro.Localization;
using ProPresenter.Controller.Outputs;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Slide.Builds;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels.Editor;
//using Pro.UI.Behaviors;
using Pro.UI.Components;

namespace ProPresenter.ViewModels
{
    /// <summary>
    /// The ViewModel type for displaying the build inspector, which is available in edit mode to build elements in or out.
    /// </summary>
    public class BuildInspectorVM : NotifyPropertyChangedBase, IBuildInspectorVM
    {
        #region Private vars

        private readonly IBuildInspectorPrompt _prompt;

        /// <summary>
        /// This is null while Builds is null. Every commit call uses ?. so edits still apply, just
        /// without undo.
        /// </summary>
        private UndoStack UndoStack => Builds?.UndoStack;

        ///  The selected presentation slide.
        private CustomSlide _selectedSlide;

        /// The selected build.
        private IBuild SelectedBuild => SelectedBuilds.FirstOrDefault();

        private BuildCollection _builds;
        private bool _ignoreSelectionChanges;
        private EditMode _editMode;

        #endregion

        #region Properties

        /// <summary>
        /// With several elements selected, the first one drives all single-element properties.
        /// </summary>
        public SlideElementBase SelectedElement => SelectedElements.FirstOrDefault();

        /// The selected presentation slide.
        public CustomSlide SelectedSlide
        {
            get => _selectedSlide;
            set
            {
                SetValue(nameof(SelectedSlide), ref _selectedSlide, value, (o, n) =>
                {
                    SlideTransitionHandler.ActivateTransition(n?.SelectedTransition);
                });
            }
        }
        
        ///  The builds for the selected elements.
        public BuildCollection Builds
        {
            get { return _builds; }
            set
            {
                SetValue(nameof(Builds), ref _builds, value, (o, n) =>
                {
                    // Unsubscribe from the old collection so its events no longer refresh this
                    // inspector.
                    if (o != null)
                    {
                        o.BuildPropertyChanged -= OnBuildChanged;
                        o.CollectionChanged -= Builds_CollectionChanged;
                    }

                    if (n != null)
                    {
                        n.BuildPropertyChanged += OnBuildChanged;
                        n.CollectionChanged += Builds_CollectionChanged;
                        // Groups and the index map are rebuilt only for a non-null collection.
                        UpdateBuildGroups();
                        RebuildIndexMap();
                    }
                });
            }
        }

        ///  The selected slide elements.
        public ObservableCollection<SlideElementBase> SelectedElements { get; }

        ///  Determines whether or not the current element has at least one child build.
        public bool ShowBuildFrom
        {
            get
            {
                // In LayoutApplications the choice depends only on Template delivery. In other
                // modes it needs a path with child builds.
                if (EditMode == EditMode.LayoutApplications)
                {
                    return Delivery == RevealType.Template;
                }

                return SelectedElement is ClosedBezierPath closedBezierPath && closedBezierPath.ChildBuilds.Any();
            }
        }

        ///  Returns an IEnumerable of the selected element's build in and its child builds.
        public IEnumerable<IBuild> BuildFromPoints
        {
            get
            {
                if (!ShowBuildFrom)
                    yield break;

                // BuildIn comes first so that list position matches RevealFromIndex, where 0 is
                // the BuildIn.
                yield return SelectedElement.BuildIn;

                if (!(SelectedElement is ClosedBezierPath path))
                    yield break;

                foreach (var b in path.ChildBuilds)
                    yield return b;
            }
        }

        ///  The point the element builds in from.
        public IBuild SelectedBuildFromPoint
        {
            get
            {
                if (!(SelectedElement is ClosedBezierPath closedBezierPath))
                {
                    return null;
                }

                // RevealFromIndex is 1-based into ChildBuilds, and 0 means the element's own
                // BuildIn. For example, 2 picks ChildBuilds[1], while 0 asks for element -1, which
                // ElementAtOrDefault returns as null, so the BuildIn is used.
                return closedBezierPath.ChildBuilds.ElementAtOrDefault(closedBezierPath.RevealFromIndex - 1) ?? closedBezierPath.BuildIn;
            }
            private set
            {
                var path = (ClosedBezierPath) SelectedElement;
                // This is the inverse of the getter. Passing the BuildIn (not in ChildBuilds)
                // makes IndexOf return -1, which stores 0. The cast assumes a ClosedBezierPath,
                // which ChangeRevealFromIndexCommand checks before calling.
                path.RevealFromIndex = path.ChildBuilds.IndexOf(value) + 1;

                OnPropertyChanged(nameof(SelectedBuildFromPoint));
            }
        }

        public bool AnySelectedBuilds => SelectedBuilds.Any();

        public ssAPIOutput OutputController { get; }

        ///  Get or set the selected transition.
        public TransitionParameters BuildInTransition
        {
            get
            {
                // Reading this also loads the element's transition into the handler, so the
                // handler shows the current build in whenever the view binds.
                var transition = SelectedElement?.BuildIn?.SelectedTransition;
                BuildInTransitionHandler.ActivateTransition(transition);
                return transition;
            }
            set
            {
                // Return early if the value doesn't change.
                if (SelectedElement?.BuildIn?.SelectedTransition == value)
                    return;

                if (value == null)
                {
                    RemoveBuild(isBuildIn: true);
                }
                else
                {
                    // Select new builds.
                    SelectBuilds(AddBuild(value, isBuildIn: true).ToArray());
                }

                // This runs after the builds are added so that new WithClick builds are changed in
                // the restricted edit modes.
                UpdateStartMode();
                NotifyPropertyChanges();
            }
        }

        ///  Get or set the selected transition.
        public TransitionParameters BuildOutTransition
        {
            get
            {
                // Reading this loads the element's build out transition into its handler.
                var transition = SelectedElement?.BuildOut?.SelectedTransition;
                BuildOutTransitionHandler.ActivateTransition(transition);
                return transition;
            }
            set
            {
                // Return early if the value doesn't change.
                if (SelectedElement?.BuildOut?.SelectedTransition == value)
                    return;

                if (value == null)
                {
                    RemoveBuild(isBuildIn: false);
                }
                else
                {
                    // Select new builds.
                    SelectBuilds(AddBuild(value, isBuildIn: false).ToArray());
                }

                UpdateStartMode();
                NotifyPropertyChanges();
            }
        }

        ///  Gets the selected element's reveal type.
        public RevealType Delivery
        {
            get => SelectedElement?.RevealType ?? RevealType.None;
            private set
            {
                // If changing to anything other than 'None'...
                if (value != RevealType.None)
                {
                    // Text scrolling and a reveal delivery are not kept together. If the user
                    // declines, the whole change is dropped before any undo commit is opened.
                    if (SelectedElements.AnyOf<ClosedBezierPath>(e => e.TextScroller.ShouldScrollText)
                        && !_prompt.ConfirmRemoveTextScrolling())
                    {
                        return;
                    }
                }

                // All per-element changes below form one undo step.
                UndoStack?.BeginCommit(UndoActionTypes.ChangeBuildDelivery.ToAction());

                var addedBuildIns = new List<Build>();

                foreach (var element in SelectedElements)
                {
                    if (element.BuildIn == null)
                    {
                        // Every element needs a build in to carry the delivery, so missing ones
                        // are created with the cut transition.
                        addedBuildIns.Add(Builds.AddBuildIn(element, BuildInTransitionHandler.Set.CutTransition.Preset.Parameters));
                    }

                    element.RevealType = value;

                    if (element is ClosedBezierPath path)
                    {
                        // Scrolling is switched off for every path, including when the new value
                        // is None.
                        path.TextScroller.ShouldScrollText = false;
                    }
                }

                // Selects all of the newly added build ins so the user can configure them.
                SelectedBuilds.AddRange(addedBuildIns);

                UpdateStartMode();

                UndoStack?.EndCommit();

                OnPropertyChanged(nameof(Delivery));
                OnPropertyChanged(nameof(SelectedBuildFromPoint));
                OnPropertyChanged(nameof(ShowBuildFrom));                
            }
        }

        ///  Returns true if the selected element has a build in transition that can display reveal options.
        public bool ShowDelivery => SelectedElement?.BuildIn != null;

        ///  Gets available options for start.
        public IEnumerable<StartMode> AvailableStartMode
        {
            get
            {
                // No options are offered without builds or without a selection.
                if (Builds == null || Builds.Empty() || SelectedBuilds.Empty())
                    yield break;

                if (EditMode == EditMode.DesignTheme)
                    yield return StartMode.WithClick;

                // AfterLast is offered only when the first selected build is not the first build
                // overall, since there is no earlier build to follow.
                if (SelectedBuild != Builds.First())
                    yield return StartMode.AfterLast;

                yield return StartMode.WithLast;

                // WithSlide is offered only when every selected build is a build in and is the
                // first build in Builds.
                if (SelectedBuilds.All(b => b is Build build && build.IsBuildIn && build == Builds.First()))
                    yield return StartMode.WithSlide;
            }
        }

        ///  Determines how the selected builds start.
        public StartMode Start
        {
            // With nothing selected, WithClick is shown.
            get => SelectedBuild?.Start ?? StartMode.WithClick;
            set
            {
                UndoStack?.BeginCommit(UndoActionTypes.ChangeBuildStart.ToAction());

                // Set the Start Mode.
                SelectedBuilds.ForEach(b => b.Start = value);

                // Builds set to WithSlide are moved together so they run at the start of the
                // order.
                if (value == StartMode.WithSlide)
                {
                    // Arrange the builds order with the first at the top of the stack.
                    Builds.ArrangeBuildOrder(Builds.Where(b => b.Start == StartMode.WithSlide).ToArray(),
                        withOverflow: true, random: false, alwaysRegenerate: true);
                }

                UndoStack?.EndCommit();

                OnPropertyChanged(nameof(Start));
            }
        }

        ///  The amount of time to wait before displaying this build.
        public TimeSlice Delay
        {
            // With nothing selected, zero delay is shown.
            get => SelectedBuild?.Delay ?? TimeSlice.Zero;
            set
            {
                UndoStack?.BeginCommit(UndoActionTypes.ChangeBuildDelay.ToAction());

                // Set the Delay.
                SelectedBuilds.ForEach(b => b.Delay = value);

                UndoStack?.EndCommit(null, () => OnPropertyChanged(nameof(Delay)), false);

                OnPropertyChanged(nameof(Delay));
            }
        }

        ///  Determines whether or not the user can set builds for the selected elements.
        public bool IsBuild => SelectedElements.Any();

        /// Current running presentation edit mode
        public EditMode EditMode
        {
            get => _editMode;
            // AvailableStartMode depends on the edit mode, so it is raised too.
            set => SetValue(nameof(EditMode), ref _editMode, value, null, false, nameof(AvailableStartMode));
        }

        ///  First child build if available
        public IBuild FirstChildBuild => (SelectedElement as ClosedBezierPath)?.ChildBuilds.FirstOrDefault();
        
        /// The selected template build.
        public string SelectedTemplateBuildName => RevealFromIndexMenuItems
                        .Where(i => i.IsChecked)
                        .Select(i => i.Header)
                        .FirstOrDefault();

        /// <summary>
        /// Menu items for selecting a reveal from index from the theme ribbon.
        /// </summary>
        public IEnumerable<RevealFromIndexMenuItemVM> RevealFromIndexMenuItems { get; private set; }

        #endregion
        #region Commands

        public ICommand<IBuild> SelectBuildsCommand => new RelayCommand<IBuild>(OnSelectBuildsCommand);

        public ICommand<StartMode> SelectStartModeCommand => new RelayCommand<StartMode>(s => Start = s);

        public ICommand<IBuild> ChangeRevealFromIndexCommand => new RelayCommand<IBuild>(b => SelectedBuildFromPoint = b,
                                                                                         b => SelectedElement is ClosedBezierPath);

        public ICommand<RevealType> ChangeDeliveryCommand => new RelayCommand<RevealType>(r => Delivery = r);

        public ICommand ChangeThemeRevealFromIndexCommand => new RelayCommand<int>(OnChangeThemeRevealFromIndexCommand);

        #endregion
        #region Observable collections

        ///  The builds grouped by element.
        public ObservableCollection<ObservableCollection<IBuild>> BuildGroups { get; } = new ObservableCollection<ObservableCollection<IBuild>>();

        ///  All builds in the current selected element selections.
        public ObservableCollection<IBuild> SelectedBuilds { get; } = new ObservableCollection<IBuild>();

        #endregion
        #region Transitions

        public TransitionHandler BuildInTransitionHandler { get; } = new TransitionHandler(DataVault.Transitions);
        public TransitionHandler BuildOutTransitionHandler { get; } = new TransitionHandler(DataVault.Transitions);
        public TransitionHandler SlideTransitionHandler { get; } = new TransitionHandler(DataVault.Transitions);

        #endregion

        ///  Gets the ordered index for the build as displayed in the Chase Order selector.
        public Dictionary<IBuild, int> BuildIndexMap { get; } = new Dictionary<IBuild, int>();

        #region Constructors

        public BuildInspectorVM(ObservableCollection<SlideElementBase> selectedElements, ssAPIOutput outputController, IBuildInspectorPrompt prompt = null)
        {
            // A default prompt is used when none is given.
            _prompt = prompt ?? new BuildInspectorPrompt();

            SelectedElements = selectedElements;
            OutputController = outputController;

            SelectedElements.CollectionChanged += OnSelectedElementsChanged;

            // Subscribe to the transition handler events.
            BuildInTransitionHandler.TransitionFinalized += t => BuildInTransition = t;
            BuildOutTransitionHandler.TransitionFinalized += t => BuildOutTransition = t;
            // Slide transitions are written straight to the slide with no undo commit here.
            SlideTransitionHandler.TransitionFinalized += t => SelectedSlide.SelectedTransition = t;

            InitializeThemeRevealFromIndexMenu();
        }

        ///  Selects the given builds.
        ///  The builds to select.
        public void SelectBuilds(IEnumerable<IBuild> builds)
        {
            // A null or empty input leaves the current selection as it is, rather than clearing
            // it.
            if (builds == null || builds.Empty())
                return;

            // Clear current selections.
            SelectedBuilds.Clear();

            // Add the selected builds to the observable collection of selections.
            SelectedBuilds.AddRange(builds);

            NotifyPropertyChanges();
        }

        #endregion
        #region Methods

        /// <summary>
        /// Initializes the reveal from index menu to be used from the theme ribbon.
        /// </summary>
        private void InitializeThemeRevealFromIndexMenu()
        {
            // Each item's position in this list must equal its Index.
            // UpdateThemeRevealFromIndexMenu checks items by position using RevealFromIndex.
            RevealFromIndexMenuItems = new List<RevealFromIndexMenuItemVM>
                    {
                        new RevealFromIndexMenuItemVM
                        {
                            Command = ChangeThemeRevealFromIndexCommand,
                            Header = LocalizedStrings.Get("TRANSITIONS_BUILD_FROM_NON_UNDERLINED_MENU_ITEM_title"),
                            Index = 0
                        },
                        new RevealFromIndexMenuItemVM
                        {
                            Command = ChangeThemeRevealFromIndexCommand,
                            Header = LocalizedStrings.Get("TRANSITIONS_BUILD_FROM_FIRST_UNDERLINE_MENU_ITEM_title"),
                            Index = 1
                        }
                    };
        }

        ///  Updates the Observable collections of selected elements.
        /// The sender.
        /// The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.
        private void OnSelectedElementsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // If we're making internal changes, ignore events.
            if (_ignoreSelectionChanges)
                return;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Add all elements to the list.
                    if (e.NewItems != null)
                    {
                        // Newly selected elements bring all their builds into the selection.
                        e.NewItems.OfType<SlideElementBase>()
                         .ForEach(s => SelectedBuilds.AddRange(s.AllBuilds));
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Remove all elements from the list.
                    if (e.OldItems != null)
                    {
                        // Deselected elements take their builds out of the selection.
                        e.OldItems.OfType<SlideElementBase>()
                            .ForEach(s => SelectedBuilds.RemoveRange(s.AllBuilds));
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // A Reset gives no old items, so the whole build selection is cleared.
                    SelectedBuilds.Clear();
                    break;
            }

            NotifyPropertyChanges();
        }

        ///  Raised when the user selects new builds. Updates the SelectedBuilds list with the new selection.
        /// The selected builds.
        private void OnSelectBuildsCommand(IBuild build)
        {
            // This suppresses OnSelectedElementsChanged while SelectedElements is rebuilt.
            // Otherwise the Clear would reset SelectedBuilds and the AddRange would add every
            // build of each element instead of only the chosen ones.
            _ignoreSelectionChanges = true;

            // This is the same collection, not a copy. The ToArray below must finish before
            // SelectBuilds clears it.
            var previouslySelectedBuilds = SelectedBuilds;

            // Clear the list and setup the current selected element selections.
            var selectedBuilds = SelectionHelper<IBuild>.FindSelectedItems(Builds, previouslySelectedBuilds, build, Keyboard.Modifiers).ToArray();

            SelectedElements.Clear();
            SelectedElements.AddRange(selectedBuilds.Select(b => b.Element).Distinct());

            // Add the selected builds to the observable collection of selections.
            SelectBuilds(selectedBuilds);

            _ignoreSelectionChanges = false;
        }

        ///  Deletes all selected builds.
        private void OnDeleteBuildsCommand()
        {
            // Removing every selected build is one undo step.
            UndoStack?.BeginCommit(UndoActionTypes.CreateOrRemoveAllElementBuilds.ToAction());

            // Delete all selected builds.
            SelectedBuilds.OfType<Build>().ToArray().ForEach(b => GetRemoveBuildAction(b.IsBuildIn)(b.Element));

            UndoStack?.EndCommit();

            SelectedBuilds.Clear();
            NotifyPropertyChanges();
        }

        ///  Adds a build to all SelectedElements with the set transition
        ///  Transition preset selected by the user.
        /// Flag to determine whether or not yo add a build in or out.
        /// The added build.
        private IEnumerable<Build> AddBuild(TransitionParameters transition, bool isBuildIn)
        {
            UndoStack?.BeginCommit((isBuildIn ? UndoActionTypes.CreateElementBuildIn : UndoActionTypes.CreateElementBuildOut).ToAction());

            foreach (var element  in SelectedElements)
            {
                var preBuild = isBuildIn ? element.BuildIn : element.BuildOut;
                if (preBuild == null)
                {
                    // Only newly created builds are yielded. Elements that already had a build
                    // just get the new transition and so are not added to the selection.
                    yield return GetAddBuildDelegate(isBuildIn).Invoke(element, transition);
                }
                else
                {
                    preBuild.SelectedTransition = transition;
                }
            }

            UndoStack?.EndCommit();
        }

        ///  Removes the specified build from the selected elements.
        /// Flag to determine whether or not the build is a build in or out.
        private void RemoveBuild(bool isBuildIn)
        {
            // Removing the build from all selected elements is one undo step.
            UndoStack?.BeginCommit((isBuildIn ? UndoActionTypes.RemoveElementBuildIn : UndoActionTypes.RemoveElementBuildOut).ToAction());

            // Delete build from all targets.
            SelectedElements.ForEach(GetRemoveBuildAction(isBuildIn));

            // Selections whose builds no longer exist in Builds are dropped.
            SelectedBuilds.RemoveIf(b => !Builds.Contains(b));

            UndoStack?.EndCommit();
        }

        private Action<SlideElementBase> GetRemoveBuildAction(bool isBuildIn)
        {
            // The casts give the conditional operator a delegate type. Method groups alone have
            // none.
            return isBuildIn ? (Action<SlideElementBase>) Builds.RemoveBuildIn : Builds.RemoveBuildOut;
        }

        private Func<SlideElementBase, TransitionParameters, Build> GetAddBuildDelegate(bool isBuildIn)
        {
            return isBuildIn ? (Func<SlideElementBase, TransitionParameters, Build>) Builds.AddBuildIn : Builds.AddBuildOut;
        }

        /// Notifies bound views that values have changed.
        private void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(AvailableStartMode));
            OnPropertyChanged(nameof(SelectedBuilds));
            OnPropertyChanged(nameof(AnySelectedBuilds));
            OnPropertyChanged(nameof(BuildInTransition));
            OnPropertyChanged(nameof(BuildOutTransition));
            OnPropertyChanged(nameof(Start));
            OnPropertyChanged(nameof(Delay));
            OnPropertyChanged(nameof(Delivery));
            OnPropertyChanged(nameof(ShowDelivery));
            OnPropertyChanged(nameof(BuildFromPoints));
            OnPropertyChanged(nameof(SelectedBuildFromPoint));
            OnPropertyChanged(nameof(ShowBuildFrom));
            OnPropertyChanged(nameof(IsBuild));
            OnPropertyChanged(nameof(SelectedElement));
            OnPropertyChanged(nameof(FirstChildBuild));
            // The theme menu check state depends on SelectedElement, so it is refreshed with the
            // other properties.
            UpdateThemeRevealFromIndexMenu();
        }

        private void UpdateThemeRevealFromIndexMenu()
        {
            RevealFromIndexMenuItems.ForEach(i => i.IsChecked = false);

            // Elements that are not paths count as index 0.
            var index = (SelectedElement as ClosedBezierPath)?.RevealFromIndex ?? 0;

            // The menu has only two items, indexes 0 and 1. Any higher RevealFromIndex shows as
            // the first item, so ElementAt stays in range.
            if (index > 1)
                index = 0;

            RevealFromIndexMenuItems.ElementAt(index).IsChecked = true;

            OnPropertyChanged(nameof(SelectedTemplateBuildName));
        }

        private void OnBuildChanged()
        {
            // Grouping and numbering both follow Start and order, so both are recomputed on any
            // build change.
            UpdateBuildGroups();
            RebuildIndexMap();
            NotifyPropertyChanges();
        }

        private void Builds_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps the selection in step with Builds: removed builds are deselected and added
            // builds are selected.
            e.OldItems?.OfType<IBuild>().ForEach(b => SelectedBuilds.Remove(b));
            e.NewItems?.OfType<IBuild>().ForEach(b => SelectedBuilds.Add(b));
            OnBuildChanged();
        }

        ///  Updates the build groups.
        private void UpdateBuildGroups()
        {
            BuildGroups.Clear();

            ObservableCollection<IBuild> group = null;

            foreach (var build in Builds)
            {
                // A new group starts at the first build and at every WithClick build. For example,
                // A(WithClick), B(WithLast), C(AfterLast), D(WithClick) gives [A,B,C],[D]. A
                // non-WithClick first build still opens the first group.
                if (group == null || build.Start == StartMode.WithClick)
                {
                    group = new ObservableCollection<IBuild>();
                    BuildGroups.Add(group);
                }

                group.Add(build);
            }
        }

        ///  Rebuilds the build index map
        private void RebuildIndexMap()
        {
            BuildIndexMap.Clear();

            var group = 0;
            foreach (var build in Builds)
            {
                // Numbering is 1-based and per build, so the first build maps to 1. Dictionary.Add
                // throws if Builds holds the same build twice.
                BuildIndexMap.Add(build, ++group);
            }

            OnPropertyChanged(nameof(BuildIndexMap));
        }

        // In these edit modes, selected builds can't start with a click, so they start with the last build instead.
        private void UpdateStartMode()
        {
            SelectedBuilds.Where(b => b.Start == StartMode.WithClick && (EditMode == EditMode.DesignPresentation || EditMode == EditMode.LayoutApplications))
                .ForEach(b => { b.Start = StartMode.WithLast; });
        }

        ///  When a new option is selected from the theme ribbon, this handles updates the selected element's template.
        /// The index.
        private void OnChangeThemeRevealFromIndexCommand(int index)
        {
            if (!(SelectedElement is ClosedBezierPath path))
                return;

            // This writes the value directly, so it is not recorded on the undo stack and
            // SelectedBuildFromPoint is not raised.
            path.RevealFromIndex = index;

            UpdateThemeRevealFromIndexMenu();
        }

        #endregion
    }
}
