/*
 * Context-menu view model for the slides selected in a presentation view. The caller owns the
 * SelectedSlides collection, and the same collection is shared with the media strategy and
 * mirrored into ActionsMenuVM's selected items whenever it changes. SelectedSlide is the primary
 * slide: it supplies the presentation, the undo stack and the values shown in the menu, while most
 * commands act on every selected slide. Label, group, enable, template and go-to-next commands
 * call methods on the selected slide's parent presentation. Transition changes arrive from the
 * TransitionHandler and are written back through SelectedTransition.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.DO.Transitions;
using Pro.UI.Components;
using Pro.DO.Triggering;
using Pro.DO.Label;
using ProPresenter.Controller.Outputs;
using ProPresenter.Controller.Outputs.Communication;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Audio;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Label;
using ProPresenter.DO.Media;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Themes;
using ProPresenter.UI.Extensions;
using ProPresenter.UI.PresentationView.GoToNext;
using ProPresenter.UI.Thumbnails;
using ProPresenter.UI.Transitions;
using ProPresenter.UI.ViewModels;
using ICommand = System.Windows.Input.ICommand;
using Pro.UI.DialogService;
using Pro.DO.Triggering.Factories;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Playlist;
using Pro.Common.Components.Reversibility;
using Pro.Common.Time;
using Pro.Localization;

namespace ProPresenter.ViewModels
{
    public partial class CustomSlideMenuVM : NotifyPropertyChangedBase, ICustomSlideMenuVM, IAddActionInteractor
    {
        /// <summary>
        /// Stored so the transitions popup can be given the output controller; it may be null, in
        /// which case ActionsMenuVM receives null audience looks.
        /// </summary>
        private readonly ssAPIOutput _outputController;
        private ArrangedCue _selectedSlide;
        private ProPresenterCue _selectedCue;

        /// <summary>
        /// Built over the same selectedSlides collection; its SelectedPresentation is refreshed
        /// each time SelectedSlide is set.
        /// </summary>
        private readonly PresentationMediaStrategy _mediaStrategy;

        public FrameworkElement PlacementTarget { get; set; }
        public IActionsMenuVM ActionsMenuVM { get; }
        /// <summary>
        /// False for an empty selection; true as soon as one selected slide has a go-to-next timer.
        /// </summary>
        public bool HasGotoNextAction => SelectedSlides.Any(s => s.Source.GotoNext != null);

        /// <summary>
        /// Requires the master arrangement and either several groups or a single group whose label
        /// text is not empty, so a master arrangement with one unlabelled group gives false.
        /// </summary>
        public bool CanUngroup => IsMasterArrangement && (MultipleGroupsPresent || OnlyGroupIsValid);

        private bool IsMasterArrangement => SelectedDocumentCue?.DocumentAction?.ActiveArrangement.IsMaster == true;
        private bool MultipleGroupsPresent => SelectedPresentation?.ArrangementGroups.Count > 1;

        private bool OnlyGroupIsValid => !string.IsNullOrEmpty(SelectedPresentation?.ArrangementGroups.FirstOrDefault()?.Label.Text);
        public bool IsGroupingEnabled => SelectedSlides.Count == 1;
        /// <summary>
        /// A null SelectedSlide makes the comparison false, so the disable title is shown; only an
        /// explicitly disabled slide shows the enable title.
        /// </summary>
        public string ToggleEnabledHeader => LocalizedStrings.Get(SelectedSlide?.Source.IsEnabled == false ? "PRESENTATION_CONTEXT_MENU_ENABLE_title" : "PRESENTATION_CONTEXT_MENU_DISABLE_title");

        /// <summary>
        /// Distinct so that a source cue reached through several selected arranged entries is
        /// handled only once.
        /// </summary>
        private IEnumerable<SlideCue> SelectedSlideCues => SelectedSlides.Select(s => s.Source).Distinct();
        /// <summary>
        /// Slides that are not CustomSlide are dropped, so template application skips them.
        /// </summary>
        private IEnumerable<CustomSlide> SelectedCustomSlides => SelectedSlideCues.Select(s => s.SlideAction.Slide).OfType<CustomSlide>();

        public ArrangedCue SelectedSlide
        {
            get => _selectedSlide;
            // Has no equality check, so every assignment updates ActionsMenuVM and the media
            // strategy and then raises all dependent notifications.
            set
            {
                _selectedSlide = value;
                ActionsMenuVM.SelectedItem = value?.Source;
                _mediaStrategy.SelectedPresentation = SelectedPresentation;
                NotifyPropertyChanges();
            }
        }

        public ObservableCollection<ArrangedCue> SelectedSlides { get; }

        public ProPresenterCue SelectedCue
        {
            get => _selectedCue;
            // Also raises IsGroupingEnabled and CanUngroup, because CanUngroup reads the
            // arrangement of SelectedDocumentCue.
            set => SetValue(nameof(SelectedCue), ref _selectedCue, value, null, false, nameof(IsGroupingEnabled), nameof(CanUngroup));
        }

        private IDocumentCue SelectedDocumentCue => SelectedCue as IDocumentCue;
        /// <summary>
        /// Taken from the primary slide only; null when nothing is selected, which the command
        /// handlers check for in different ways.
        /// </summary>
        private PresentationBase SelectedPresentation => _selectedSlide?.Source.ParentPresentation;

        public TransitionHandler TransitionHandler { get; }

        public TransitionParameters SelectedTransition
        {
            // Reads the primary slide only, while the setter writes the transition to every
            // selected slide.
            get => SelectedSlide?.Source.SlideAction.Slide.SelectedTransition;
            set
            {
                // The equality check keeps a repeated value from opening an empty undo commit.
                if (SelectedTransition != value)
                {
                    var tag = UndoActionTypes.SetSlideCueTransition.ToAction();
                    // Changes to all selected slides go into one commit on the primary slide's
                    // undo stack; with no stack they are still applied, just without undo.
                    SelectedSlide?.Source.UndoStack?.BeginCommit(tag);

                    // Distinct so a slide shared by several selected entries is assigned once.
                    SelectedSlides.Select(s => s.Source.SlideAction.Slide).Distinct().ForEach(s => s.SelectedTransition = value);

                    OnPropertyChanged(nameof(SelectedTransition));

                    SelectedSlide?.Source.UndoStack?.EndCommit(null, () => OnPropertyChanged(nameof(SelectedTransition)));
                }
            }
        }

        public ITemplateVM TemplateVM { get; set; }

        public IQuickEditVM QuickEditVM { get; set; }

        public event Action<ArrangedCue, PresentationBase> EditCue;

        public IEnumerable<ActionLabel> SlideLabels => DataVault.SlideLabels;
        public IEnumerable<GroupLabel> GroupLabels => DataVault.GroupLabels;

        /// <summary>
        /// Each command is a new RelayCommand created every time the property is read.
        /// </summary>
        public ICommand EditSlideCommand => new RelayCommand(EditSlideCue);
        /// <summary>
        /// Enabled only when the menu was opened on a Thumbnail; a slide that is not a CustomSlide
        /// reaches CanEdit as null.
        /// </summary>
        public ICommand ShowQuickEditCommand => new RelayCommand(OnShowQuickEditCommand, () => 
            PlacementTarget is Thumbnail && QuickEditVM.CanEdit(SelectedSlide?.Source.SlideAction.Slide as CustomSlide));
        public ICommand ToggleEnabledCommand => new RelayCommand(ToggleEnabled);
        public ICommand OpenTranstionsCommand => new RelayCommand(OnOpenTranstionsCommand);
        public ICommand ShowHotkeyDialogCommand => new RelayCommand(OnShowHotkeyDialogCommand);

        public ICommand EditGoToNextCommand => new RelayCommand(OnEditGoToNextCommand);
        public ICommand<ActionLabel> AssignSlideLabelCommand => new RelayCommand<ActionLabel>(OnAssignSlideLabelCommand);
        public ICommand NewSlideLabelCommand => new RelayCommand(OnNewSlideLabelCommand);
        public ICommand<GroupLabel> AssignGroupLabelCommand => new RelayCommand<GroupLabel>(OnAssignGroupLabelCommand);
        public ICommand UngroupCommand => new RelayCommand(OnUngroupCommand);
        public ICommand NewGroupLabelCommand => new RelayCommand(OnNewGroupLabelCommand);
        public ICommand<TemplateSlide> SelectTemplateCommand => new RelayCommand<TemplateSlide>(OnSelectTemplateCommand);
        /// <summary>
        /// Disabled for an empty selection.
        /// </summary>
        public ICommand RemoveGotoNextTimerCommand => new RelayCommand(OnRemoveGotoNextTimerCommand, () => SelectedSlides?.Count > 0);

        private readonly Dictionary<MediaBase, IEnumerable<SlideCue>> _pendingAddMediaCueMap = new Dictionary<MediaBase, IEnumerable<SlideCue>>();
        private readonly LabelEditorVM _labelEditorVM = new LabelEditorVM();

        public event Action<FrameworkElement, ActionBase, IActionRepository, IEnumerable<IActionRepository>> ShowActionDialog;


        public CustomSlideMenuVM(ssAPIOutput outputController, DeviceCollection deviceCollection, 
            ObservableCollection<ArrangedCue> selectedSlides, IAudioInputProvider audioInputProvider = null)
        {
            // Created before ActionsMenuVM because that constructor takes the strategy.
            _mediaStrategy = new PresentationMediaStrategy(selectedSlides);

            ActionsMenuVM = new ActionsMenuVM(outputController?.OutputConfiguration.AudienceLooks,
                    deviceCollection, this, _mediaStrategy);

            // Re-raised with PlacementTarget added, so listeners know where to place the dialog.
            ActionsMenuVM.ShowActionDialog += (a, i, c) => ShowActionDialog?.Invoke(PlacementTarget, a, i, c);

            _outputController = outputController;

            SelectedSlides = selectedSlides;
            // The handler does a full rebuild rather than applying the change delta, so
            // ActionsMenuVM always holds the sources of exactly the current selection.
            SelectedSlides.CollectionChanged += (s, e) => 
            {
                ActionsMenuVM.SelectedItems.Clear();
                ActionsMenuVM.SelectedItems.AddRange(SelectedSlides.Select(i => i.Source).ToArray());
            };

            TransitionHandler = new TransitionHandler(DataVault.Transitions);
            // The chosen transition is routed through the SelectedTransition setter so it is
            // applied to all selected slides inside an undo commit.
            TransitionHandler.TransitionFinalized += TransitionFinalized;
        }

        private void NotifyPropertyChanges()
        {
            // Lists every property that depends on the selection or on go-to-next state.
            new[]
            {
                nameof(SelectedSlide),
                nameof(CanUngroup),
                nameof(IsGroupingEnabled),
                nameof(ToggleEnabledHeader),
                nameof(SelectedTransition),
                nameof(HasGotoNextAction)
            }.ForEach(OnPropertyChanged);
        }

        private void TransitionFinalized(TransitionParameters newTransition)
        {
            SelectedTransition = newTransition;
        }

        //label
        private void OnAssignSlideLabelCommand(ActionLabel label)
        {
            if (SelectedPresentation == null)
                return;

            SelectedPresentation.AssignSlideLabel(label, SelectedSlideCues);
            // The event carries the number of distinct cues, not the number of selected arranged
            // entries.
            EventPublisher.Publish(new SlideLabelChangedEvent(SelectedSlideCues.Count()));
        }

        private void OnNewSlideLabelCommand()
        {
            // The context is given both the selection and the primary slide at the time the
            // popover opens.
            var context = new MultiTargetSlideLabelContext(SelectedSlides, SelectedSlide);

            _labelEditorVM.ShowPopover(PlacementTarget,
                new SlideLabelInteractor(context));
        }

        //grouping
        private void OnAssignGroupLabelCommand(GroupLabel label)
        {
            SelectedPresentation?.AssignGroupLabel(label, SelectedSlides);
        }

        private void OnUngroupCommand()
        {
            // Ungrouping uses the active arrangement of the selected document cue, which may be
            // null.
            SelectedPresentation?.UngroupCues(SelectedSlides, SelectedDocumentCue?.DocumentAction?.ActiveArrangement);
        }

        private void OnNewGroupLabelCommand()
        {
            var context = new GroupLabelContext(SelectedSlides, SelectedSlide);

            _labelEditorVM.ShowPopover(PlacementTarget,
                new GroupLabelInteractor(context));
        }

        //slide action
        private void OnShowQuickEditCommand()
        {
            var thumb = PlacementTarget as Thumbnail;
            // Relies on ShowQuickEditCommand's CanExecute having confirmed that PlacementTarget is
            // a Thumbnail; the thumbnail's screen origin anchors the editor.
            QuickEditVM.Edit(thumb.Source as ArrangedCue, thumb.PointToScreen(Pro.Common.Mathematics.Vector2<double>.Zero), thumb.ContainerSize, thumb.RenderSize);
        }

        private void ToggleEnabled()
        {
            // The new state is taken from the primary slide: if it is enabled, false is passed and
            // all selected slides are disabled; otherwise all are enabled.
            SelectedPresentation.ToggleCues(SelectedSlides, SelectedSlide?.IsEnabled != true);
        }

        private void OnSelectTemplateCommand(TemplateSlide template)
        {
            ((CustomPresentation)SelectedPresentation)
                .ApplyTemplateToSlides(template, SelectedCustomSlides);
        }

        private void OnOpenTranstionsCommand()
        {
            // Setting IsOpen shows the popup at once; a choice returns through
            // TransitionHandler.TransitionFinalized rather than through this method.
            var popup = new UI.SelectorPopup()
            {
                PlacementTarget = PlacementTarget,
                OutputController = _outputController,
                SelectedTransition = SelectedSlide.Source.SlideAction.Slide.SelectedTransition,
                TransitionHandler = TransitionHandler,
                IsGlobalAllowed = true,
                StaysOpen = false,
                IsOpen = true
            };
        }

        private void EditSlideCue()
        {
            EditCue?.Invoke(SelectedSlide, SelectedPresentation);
        }

        private void OnEditGoToNextCommand()
        {
            // Falls back to the default arrangement when no arrangement is active.
            var currentCues = SelectedPresentation.ActiveArrangement?.ArrangedCues
                ?? SelectedPresentation.DefaultArrangement.ArrangedCues;
            // Sorted by arrangement position so that First and Last are the outermost slides in
            // arrangement order.
            var selectedCues = SelectedSlides.OrderBy(s => currentCues.IndexOf(s)).ToArray();
            var targetCues = selectedCues.Select(s => s.Source);

            var dialog = new SlideTimerCueDialog();
            // Starts from the primary slide's timer, or 5 seconds when it has none.
            dialog.Duration = SelectedSlide?.Source.GotoNext?.Time.TotalSeconds ?? 5;
            dialog.LoopToBeginning = SelectedSlide?.Source.GotoNext?.LoopToBeginning == true;
            // Looping is offered only for a contiguous run: indices 2, 3, 4 give 4 - 2 + 1 = 3,
            // equal to the count; indices 2 and 4 give 3 against a count of 2.
            dialog.LoopToBeginningAvailable = currentCues.IndexOf(selectedCues.Last())
                                              - currentCues.IndexOf(selectedCues.First()) + 1 == selectedCues.Count();

            var title = LocalizedStrings.Get("ACTION_PALETTE_GO_TO_NEXT_TIMER_WINDOW_title");
            // When any target already has a timer, a Remove button is offered and Add is the
            // default; Cancel or closing the dialog leaves the timers unchanged.
            if (targetCues.Any(c => c.GotoNext != null))
            {
                GTNTDialogButtons? dialogResult = MessageDialogService.ShowDialog(title, dialog,
                    GTNTDialogButtons.Remove | GTNTDialogButtons.Add | GTNTDialogButtons.Cancel, GTNTDialogButtons.Add);
                if (dialogResult == GTNTDialogButtons.Add)
                    SelectedPresentation.AddGoToNextTimer(targetCues, TimeSlice.FromSeconds(dialog.Duration), dialog.LoopToBeginning);
                else if (dialogResult == GTNTDialogButtons.Remove)
                    targetCues.ForEach(c => c.GotoNext = null);
            }
            else if (MessageDialogService.ShowSimpleContent(title, dialog))
                SelectedPresentation.AddGoToNextTimer(targetCues, TimeSlice.FromSeconds(dialog.Duration), dialog.LoopToBeginning);
        }

        private void OnRemoveGotoNextTimerCommand()
        {
            foreach (var slide in SelectedSlides)
                slide.Source.GotoNext = null;

            // Notifies so that HasGotoNextAction and the other menu states refresh.
            NotifyPropertyChanges();
        }

        ActionBase IAddActionInteractor.Execute(ActionBase action)
        {
            // A null action is returned unchanged without touching the presentation.
            if (action == null)
                return action;

            // The action is added to the distinct selected cues; the result is null when there is
            // no presentation.
            return SelectedPresentation?.AddSlideAction(SelectedSlideCues, action, SelectedSlide);
        }
    }
}
