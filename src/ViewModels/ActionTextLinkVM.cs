/*
 * View models for timer-style text links on selected canvas elements, built on
 * LinkedTextObjectVMBase. That base supplies the selection's text links, the linked object shown,
 * its undo stack and the NotifyPropertyChanges hook. AudioCountdownVM holds an IgnoreLoopVM and a
 * FormatDataVM over the same selection, each given its own undo action types. CountdownSourceVM
 * sets the countdown source on every link, and FormatDataVM exposes the timer format data: display
 * text, four per-unit format styles and colour trigger commands. Source, display text and style
 * changes are wrapped in undo commits whose action types come from the constructor.
 */
using System.Collections.ObjectModel;
using Pro.Common.Collections;
using Pro.Common.Components.Reversibility;
using Pro.Editor;
using Pro.UI.Components;
using ProPresenter.DO;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Slide.Links;
using ProPresenter.UI.ViewModels;
using System.Collections.Generic;
using System.Windows.Input;

namespace ProPresenter.ViewModels
{
    public class AudioCountdownVM : LinkedTextObjectVMBase, IAudioCountdownVM
    {
        public IIgnoreLoopVM IgnoreLoopVM { get; }
        public IFormatDataVM FormatDataVM { get; }

        public AudioCountdownVM(ObservableCollection<ICanvasElement> selectedElements)
            : base(selectedElements)
        {
            // Both child models get the caller's selection collection, so they act on the same
            // elements as this model. Their undo types tag their commits as audio countdown edits.
            IgnoreLoopVM  = new IgnoreLoopVM(selectedElements, UndoActionTypes.AudioCountdownIgnoreLoopUpdated);
            FormatDataVM  = new FormatDataVM(selectedElements, UndoActionTypes.AudioCountdownFormatDataUpdated, UndoActionTypes.AudioCountdownTimeFormatUpdated);
        }
    }

    public class CountdownSourceVM : LinkedTextObjectVMBase, ICountdownSourceVM
    {
        /// <summary>
        /// Lets each owner choose the undo action under which this model's source changes are
        /// recorded.
        /// </summary>
        private readonly UndoActionTypes _sourceUndoType;

        public SourceType Source
        {
            // Reads CurrentTime when the shown linked object is not an ICountdownSource.
            get => (LinkedTextObject as ICountdownSource)?.Source ?? SourceType.CurrentTime;
            set => UpdateTimerTextLinks(value);
        }

        public CountdownSourceVM(ObservableCollection<ICanvasElement> selectedElements, UndoActionTypes sourceUndoType)
            : base(selectedElements)
        {
            _sourceUndoType = sourceUndoType;
        }

        protected override void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(Source));
        }

        private void UpdateTimerTextLinks(SourceType source)
        {
            UndoStack?.BeginCommit(_sourceUndoType.ToAction());

            // Links that already hold a VideoCountdownLinkedObject are edited in place. Any other
            // link gets a clone of the shown linked object, cast to VideoCountdownLinkedObject,
            // with the new source set.
            foreach (var textLink in TextLinks)
            {
                if (textLink.LinkedObject is VideoCountdownLinkedObject videoCountdown)
                {
                    videoCountdown.Source = source;
                }
                else
                {
                    var newVideoCountdown = LinkedTextObject?.Clone() as VideoCountdownLinkedObject;
                    newVideoCountdown.Source = source;
                    textLink.LinkedObject = newVideoCountdown;
                }
            }

            UndoStack?.EndCommit();
        }
    }

    public class FormatDataVM : LinkedTextObjectVMBase, IFormatDataVM
    {
        private readonly UndoActionTypes _linkFormatUndoType;
        private readonly UndoActionTypes _timeFormatUndoType;

        /// <summary>
        /// All the format getters read only from the shown linked object. An object without
        /// ITimerFormattable makes them null or their defaults.
        /// </summary>
        private TimerLinkFormatData FormatData => (LinkedTextObject as ITimerFormattable)?.FormatData;

        public ColorTriggerCollection ColorTriggers => FormatData?.ColorTriggers;
        public TimerTokenCollection TimerTokens => FormatData?.Tokens;
        public DO.Timer.TimerFormatData TimerFormatData => FormatData?.Style;

        public string DisplayFormatText
        {
            get => FormatData?.Text ?? string.Empty;
            set
            {
                // With no format data there is nothing to edit, so no commit is opened.
                if (FormatData == null) return;

                UndoStack?.BeginCommit(_linkFormatUndoType.ToAction());
                // Written to the FormatData of the shown linked object only, not through a loop
                // over TextLinks as the style setters do.
                FormatData.Text = value;
                OnPropertyChanged(nameof(DisplayFormatText));
                // The callback passed to EndCommit raises DisplayFormatText again.
                UndoStack?.EndCommit(null, () => OnPropertyChanged(nameof(DisplayFormatText)), false);
            }
        }

        public DO.Timer.TimerFormatStyle SelectedHourFormat
        {
            get => FormatData?.Style.HourFormat ?? 0;
            // Each style setter sends all four formats, reusing the current values for the three
            // it is not changing.
            set => UpdateTimerTextLinks(value, SelectedMinuteFormat, SelectedSecondFormat, SelectedMillisecondFormat);
        }

        public DO.Timer.TimerFormatStyle SelectedMinuteFormat
        {
            get => FormatData?.Style.MinuteFormat ?? 0;
            set => UpdateTimerTextLinks(SelectedHourFormat, value, SelectedSecondFormat, SelectedMillisecondFormat);
        }

        public DO.Timer.TimerFormatStyle SelectedSecondFormat
        {
            get => FormatData?.Style.SecondFormat ?? 0;
            set => UpdateTimerTextLinks(SelectedHourFormat, SelectedMinuteFormat, value, SelectedMillisecondFormat);
        }

        public DO.Timer.TimerFormatStyle SelectedMillisecondFormat
        {
            get => FormatData?.Style.MillisecondFormat ?? 0;
            set => UpdateTimerTextLinks(SelectedHourFormat, SelectedMinuteFormat, SelectedSecondFormat, value);
        }

        /// <summary>
        /// A new command object is built on each read. The add and remove commands can run only
        /// while format data exists.
        /// </summary>
        public ICommand AddColorTriggerCommand => new RelayCommand(OnAddColorTriggerCommand, () => FormatData != null);

        public ICommand<IEnumerable<ColorTrigger>> RemoveColorTriggersCommand => new RelayCommand<IEnumerable<ColorTrigger>>(OnRemoveColorTriggersCommand, t => FormatData != null);

        /// <summary>
        /// Save and reset have no can-execute check and rely on the null-conditional on FormatData
        /// instead.
        /// </summary>
        public ICommand SaveAsDefaultColorTriggersCommand => new RelayCommand(SaveAsDefaultColorTriggers);

        public ICommand ResetToDefaultColorTriggersCommand => new RelayCommand(ResetToDefaultColorTriggers);

        public FormatDataVM(ObservableCollection<ICanvasElement> selectedElements, UndoActionTypes linkFormatUndoType, UndoActionTypes timeFormatUndoType)
            : base(selectedElements)
        {
            _linkFormatUndoType = linkFormatUndoType;
            _timeFormatUndoType = timeFormatUndoType;
        }

        /// <summary>
        /// Every bindable value derives from the shown linked object, so all eight are re-raised
        /// together.
        /// </summary>
        protected override void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(ColorTriggers));
            OnPropertyChanged(nameof(TimerFormatData));
            OnPropertyChanged(nameof(DisplayFormatText));
            OnPropertyChanged(nameof(TimerTokens));
            OnPropertyChanged(nameof(SelectedHourFormat));
            OnPropertyChanged(nameof(SelectedMinuteFormat));
            OnPropertyChanged(nameof(SelectedSecondFormat));
            OnPropertyChanged(nameof(SelectedMillisecondFormat));
        }

        /// <summary>
        /// Example: with two links whose hour formats are H1 (shown) and H2, setting the minute
        /// format to M writes H1 and M to both links, so the second link's hour format becomes H1.
        /// </summary>
        private void UpdateTimerTextLinks(DO.Timer.TimerFormatStyle hourFormat, DO.Timer.TimerFormatStyle minuteFormat, DO.Timer.TimerFormatStyle secondFormat, DO.Timer.TimerFormatStyle millisecondFormat)
        {
            UndoStack?.BeginCommit(_timeFormatUndoType.ToAction());

            foreach (var textLink in TextLinks)
            {
                // A link whose object carries TimerLinkFormatData gets all four styles set. Any
                // other link is replaced by a clone of the shown linked object.
                if ((textLink.LinkedObject as ITimerFormattable)?.FormatData is TimerLinkFormatData formatData)
                {
                    formatData.Style.HourFormat = hourFormat;
                    formatData.Style.MinuteFormat = minuteFormat;
                    formatData.Style.SecondFormat = secondFormat;
                    formatData.Style.MillisecondFormat = millisecondFormat;
                }
                else
                {
                    textLink.LinkedObject = LinkedTextObject?.Clone();
                }
            }

            UndoStack?.EndCommit();
        }

        private void OnAddColorTriggerCommand()
        {
            // Acts only on the trigger collection of the shown linked object.
            FormatData?.ColorTriggers.Add();
        }

        private void OnRemoveColorTriggersCommand(IEnumerable<ColorTrigger> colorTriggers)
        {
            FormatData?.ColorTriggers.Remove(colorTriggers);
        }

        private void SaveAsDefaultColorTriggers()
        {
            DO.Preferences.App.Settings.DefaultColorTriggers = FormatData?.ColorTriggers;
        }

        private void ResetToDefaultColorTriggers()
        {
            // Clearing first makes the defaults replace the current triggers rather than extend
            // them. The defaults are added through CloneItems() rather than as the stored items.
            FormatData?.ColorTriggers.Clear();
            FormatData?.ColorTriggers.Add(DO.Preferences.App.Settings.DefaultColorTriggers.CloneItems());
        }
    }
}
