/*
 * Backs the editor's visibility-link panel for the selected canvas elements, acting only on those
 * that are ClosedBezierPath instances. Getters read the first such element, while setters write to
 * every selected one inside an undo commit taken from that first element's undo stack. Commands
 * attach a linked source to a single condition: another element, a timer, a video or audio
 * countdown, a capture session or a video input. Other commands add or remove conditions on the
 * first element's collection. Changes to the selection, and to the chosen slide's element list,
 * re-raise the derived properties so bindings refresh.
 */
using Pro.Common.Components;
using Pro.DO;
//using Pro.DO.Network;
using Pro.Editor;
using Pro.UI;
using Pro.UI.Components;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Slide.Links;
//using ProPresenter.DO.Slide.SlideDirectory;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Timer;
//using ProPresenter.Rendering.FrameBuffer.Components;
using ProPresenter.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using ProPresenter.DO.LiveVideo;
//using ProPresenter.Controller.Media;
using ProPresenter.DO;
//using ProPresenter.Controller.Media.RenderEngines;

namespace ProPresenter.ViewModels
{
    public class VisibilityLinkVM : LinkedNotifyPropertyChangedBase, IVisibilityLinkVM
    {
        /// <summary>
        /// Supplied by the constructor and stored as the same reference, so the caller's additions
        /// and removals are seen directly.
        /// </summary>
        private readonly ObservableCollection<ICanvasElement> _selectedElements;

        private CustomSlide _selectedSlide = null;

        #region Public Properties


        public TimerCollection AvailableTimerCollection => DataVault.TimerDocument.Timers;

        /// <summary>
        /// Null when no slide is chosen; otherwise lists only the slide's ClosedBezierPath
        /// elements, recomputed on each read.
        /// </summary>
        public IEnumerable<ClosedBezierPath> AvailableElementsCollection => SelectedSlide?.Elements.OfType<ClosedBezierPath>();

        public LiveVideoInputCollection AvailableLiveVideoInputs => OutputVault.AvailableLiveVideoInputs;

        public VisibilityCriterion Criterion
        {
            // With several elements selected the panel shows the first element's value; with none,
            // or no ClosedBezierPath among them, it reports Disabled.
            get => FirstElement?.VisibilityLink.Criterion ?? VisibilityCriterion.Disabled;
            set
            {
                // UndoStack is null when no eligible element is selected; the change is then made
                // with no undo record, though there is also nothing to change.
                UndoStack?.BeginCommit(UndoActionTypes.VisibilityLinkCriterion.ToAction());

                SelectedElements.ForEach(e => e.VisibilityLink.Criterion = value);
                OnPropertyChanged(nameof(IsVisibilityLinkEnabled));

                // Closes the commit begun above; the callback passed here raises the Criterion
                // notification.
                UndoStack?.EndCommit(null, (() => OnPropertyChanged(nameof(Criterion))), KeepCommitted: true);
            }
        }

        /// <summary>
        /// Only the first element's conditions are exposed, so the add and remove commands act on
        /// that element alone; null when nothing eligible is selected.
        /// </summary>
        public VisibilityConditionCollection Conditions => FirstElement?.VisibilityLink.Conditions;

        public CustomSlide SelectedSlide
        {
            get => _selectedSlide;
            set => SetValue(ref _selectedSlide, value, OnSelectedSlideChanged);
        }

        public bool IsVisibilityLinkEnabled
        {
            get => FirstElement?.VisibilityLink.IsEnabled ?? false;
            set
            {
                UndoStack?.BeginCommit(UndoActionTypes.VisibilityLinkToggle.ToAction());

                SelectedElements.ForEach(e => e.VisibilityLink.IsEnabled = value);
                OnPropertyChanged(nameof(IsVisibilityLinkEnabled));

                UndoStack?.EndCommit(null, (() => OnPropertyChanged(nameof(IsVisibilityLinkEnabled))), KeepCommitted: true);
            }
        }

        /// <summary>
        /// Keeps at least one condition: two conditions give true, one gives false, and a null
        /// collection gives false.
        /// </summary>
        public bool CanRemoveCondition => (Conditions != null) && Conditions.Count() > 1;

        /// <summary>
        /// Each read of a command property builds a new RelayCommand; the element and timer
        /// variants take a tuple so one bound parameter carries both the condition and its target.
        /// </summary>
        public ICommand<(VisibilityCondition condition, SlideElementBase element)> SetElementVisibilityLinkCommand => new RelayCommand<(VisibilityCondition condition, SlideElementBase element)>(OnSetElementVisibilityLinkCommand);
        public ICommand<(VisibilityCondition condition, TimerData timerData)> SetTimerVisibilityLinkCommand => new RelayCommand<(VisibilityCondition condition, TimerData timerData)>(OnSetTimerVisibilityLinkCommand);
        public ICommand<VisibilityCondition> SetVideoCountdownVisibilityLinkCommand => new RelayCommand<VisibilityCondition>(OnSetVideoCountdownVisibilityLinkCommand);
        public ICommand<VisibilityCondition> SetAudioCountdownVisibilityLinkCommand => new RelayCommand<VisibilityCondition>(OnSetAudioCountdownVisibilityLinkCommand);
        public ICommand<VisibilityCondition> SetCaptureSessionVisibilityLinkCommand => new RelayCommand<VisibilityCondition>(OnSetCaptureSessionVisibilityLinkCommand);
        public ICommand<VisibilityCondition> SetVideoInputVisibilityLinkCommand => new RelayCommand<VisibilityCondition>(OnSetVideoInputVisibilityLinkCommand);

        /// <summary>
        /// Disabled while no eligible element is selected, since OnAddConditionCommand uses
        /// Conditions directly.
        /// </summary>
        public ICommand AddConditionCommand => new RelayCommand(OnAddConditionCommand, () => Conditions != null);
        public ICommand<VisibilityCondition> RemoveConditionCommand => new RelayCommand<VisibilityCondition>(OnRemoveConditionCommand, (v) => CanRemoveCondition);

        #endregion Public Properties

        /// <summary>
        /// Selections that are not ClosedBezierPath are ignored by the link getters and setters.
        /// </summary>
        private IEnumerable<ClosedBezierPath> SelectedElements => _selectedElements.OfType<ClosedBezierPath>();

        private ClosedBezierPath FirstElement => SelectedElements.FirstOrDefault();

        /// <summary>
        /// Undo goes to the first element's stack even when several elements are changed together.
        /// </summary>
        private UndoStack UndoStack => FirstElement?.UndoStack;

        #region Constructors

        public VisibilityLinkVM(ObservableCollection<ICanvasElement> selectedElements)
        {
            _selectedElements = selectedElements;

            // Any add, remove or reset in the selection re-raises the dependent properties.
            _selectedElements.CollectionChanged += (s, e) => RaisePropertyChanges();
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// CanRemoveCondition is raised too because it depends on Conditions, which can switch to
        /// another element's collection when the selection changes.
        /// </summary>
        private void RaisePropertyChanges()
        {
            OnPropertyChanged(nameof(AvailableElementsCollection));
            OnPropertyChanged(nameof(IsVisibilityLinkEnabled));
            OnPropertyChanged(nameof(Criterion));
            OnPropertyChanged(nameof(Conditions));
            OnPropertyChanged(nameof(CanRemoveCondition));
        }

        private void OnSelectedSlideChanged(CustomSlide oldValue, CustomSlide newValue)
        {
            // Moves the subscription from the old slide to the new one so only the current slide's
            // element edits refresh AvailableElementsCollection; without the unhook, edits on a
            // slide no longer chosen would still raise it.
            if (oldValue != null)
                oldValue.Elements.CollectionChanged -= OnElementsChanged;
            if (newValue != null)
                newValue.Elements.CollectionChanged += OnElementsChanged;

            OnPropertyChanged(nameof(AvailableElementsCollection));
        }

        private void OnElementsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(AvailableElementsCollection));
        }

        private void OnAddConditionCommand()
        {
            // Reached through the command only while Conditions is non-null, per its can-execute
            // check.
            Conditions.AddCondition();
        }

        private void OnRemoveConditionCommand(VisibilityCondition condition)
        {
            // Guarded by CanRemoveCondition, so the last remaining condition cannot be removed
            // through the command.
            Conditions.RemoveCondition(condition);
        }

        private void OnSetElementVisibilityLinkCommand((VisibilityCondition condition, SlideElementBase element) p)
        {
            // Replaces whatever source the condition had with a link to the given element.
            p.condition.LinkedObject = new ElementLinkedVisibilityObject(p.element);
        }

        private void OnSetTimerVisibilityLinkCommand((VisibilityCondition condition, TimerData timerData) p)
        {
            p.condition.LinkedObject = new TimerLinkedVisibilityObject(p.timerData);
        }

        private void OnSetVideoCountdownVisibilityLinkCommand(VisibilityCondition condition)
        {
            // The countdown, capture and video-input links carry no target, so the object type
            // alone names the source.
            condition.LinkedObject = new VideoCountdownLinkedVisibilityObject();
        }
        private void OnSetAudioCountdownVisibilityLinkCommand(VisibilityCondition condition)
        {
            condition.LinkedObject = new AudioCountdownLinkedVisibilityObject();
        }

        private void OnSetCaptureSessionVisibilityLinkCommand(VisibilityCondition condition)
        {
            condition.LinkedObject = new CaptureSessionLinkedVisibilityObject();
        }

        private void OnSetVideoInputVisibilityLinkCommand(VisibilityCondition condition)
        {
            condition.LinkedObject = new VideoInputLinkedVisibilityObject();
        }

        #endregion Private Methods
    }
}
