/*
 * Backs the editor panel that sets which capture text a selected shape's text link shows and how
 * elapsed time in it is formatted. The selection collection is narrowed to ClosedBezierPath
 * elements. Every getter reflects the first of these, or a default when its linked object is not a
 * CaptureTextLinkedObject. Setters apply a value to all selected links inside a
 * BeginCommit/EndCommit pair taken from the first link, then re-raise every property so the
 * bindings pick up the new state.
 */
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Editor;
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.DO.Timer;
using ProPresenter.UI.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ProPresenter.ViewModels
{
    public class CaptureTextLinkVM : NotifyPropertyChangedBase, ICaptureTextLinkVM
    {
        private ObservableCollection<ICanvasElement> _selectedElements;

        private IEnumerable<ClosedBezierPath> SelectedElements => _selectedElements.OfType<ClosedBezierPath>();

        private IEnumerable<TextLink> TextLinks => SelectedElements.Select(e => e.TextLink);

        /// <summary>
        /// Null when the selection has no closed paths or the first one links to a different object
        /// type. UndoStack and TimerFormatData then become null as well, and getters return their
        /// defaults.
        /// </summary>
        private CaptureTextLinkedObject CaptureTextLinkedObject => TextLinks.FirstOrDefault()?.LinkedObject as CaptureTextLinkedObject;

        private UndoStack UndoStack => CaptureTextLinkedObject?.UndoStack;

        public TimerFormatData TimerFormatData => CaptureTextLinkedObject?.TimerFormatData;

        public CaptureTextType CaptureTextType
        {
            get => CaptureTextLinkedObject?.CaptureTextType ?? CaptureTextType.SlideCues;
            set
            {
                UndoStack?.BeginCommit(UndoActionTypes.TextLinkSourceUpdated.ToAction());
                UpdateCaptureTextLinks(value);
                // Evaluated anew after the update, so if the first link's object was just
                // replaced, the commit is ended on that replacement's stack.
                UndoStack?.EndCommit();
            }
        }

        private void UpdateCaptureTextLinks(CaptureTextType value)
        {
            foreach (var link in TextLinks)
            {
                if (link.LinkedObject is CaptureTextLinkedObject obj)
                {
                    obj.CaptureTextType = value;
                }
                else
                {
                    // Replacing a foreign linked object discards it entirely. Only the capture
                    // type is carried over, and the timer format starts from the constructor's
                    // values.
                    link.LinkedObject = new CaptureTextLinkedObject
                    {
                        CaptureTextType = value
                    };
                }
            }

            NotifyPropertyChanges();
        }

        private void NotifyPropertyChanges()
        {
            // All six properties are raised because changing the type or the selection can alter
            // each of them.
            OnPropertyChanged(nameof(CaptureTextType));
            OnPropertyChanged(nameof(TimerFormatData));
            OnPropertyChanged(nameof(SelectedHourFormat));
            OnPropertyChanged(nameof(SelectedMinuteFormat));
            OnPropertyChanged(nameof(SelectedSecondFormat));
            OnPropertyChanged(nameof(SelectedMillisecondFormat));
        }

        public TimerFormatStyle SelectedHourFormat
        {
            get => TimerFormatData?.HourFormat ?? TimerFormatStyle.DoubleDigit;
            set
            {
                UndoStack?.BeginCommit(UndoActionTypes.TextLinkTimerFormatDataUpdated.ToAction());
                // The other three values come from the first link, so one edit aligns all four
                // format parts across the whole selection to the first link's values.
                UpdateCaptureElapsedTimeFormat(value, SelectedMinuteFormat, SelectedSecondFormat, SelectedMillisecondFormat);
                UndoStack?.EndCommit();
            }
        }

        public TimerFormatStyle SelectedMinuteFormat
        {
            get => TimerFormatData?.MinuteFormat ?? TimerFormatStyle.DoubleDigit;
            set
            {
                UndoStack?.BeginCommit(UndoActionTypes.TextLinkTimerFormatDataUpdated.ToAction());
                UpdateCaptureElapsedTimeFormat(SelectedHourFormat, value, SelectedSecondFormat, SelectedMillisecondFormat);
                UndoStack?.EndCommit();
            }
        }

        public TimerFormatStyle SelectedSecondFormat
        {
            get => TimerFormatData?.SecondFormat ?? TimerFormatStyle.DoubleDigit;
            set
            {
                UndoStack?.BeginCommit(UndoActionTypes.TextLinkTimerFormatDataUpdated.ToAction());
                UpdateCaptureElapsedTimeFormat(SelectedHourFormat, SelectedMinuteFormat, value, SelectedMillisecondFormat);
                UndoStack?.EndCommit();
            }
        }

        public TimerFormatStyle SelectedMillisecondFormat
        {
            get => TimerFormatData?.MillisecondFormat ?? TimerFormatStyle.DoubleDigit;
            set
            {
                UndoStack?.BeginCommit(UndoActionTypes.TextLinkTimerFormatDataUpdated.ToAction());
                UpdateCaptureElapsedTimeFormat(SelectedHourFormat, SelectedMinuteFormat, SelectedSecondFormat, value);
                UndoStack?.EndCommit();
            }
        }

        public CaptureTextLinkVM(ObservableCollection<ICanvasElement> selectedElements)
        {
            _selectedElements = selectedElements;

            _selectedElements.CollectionChanged += (s, e) =>
            {
                e.OldItems?.OfType<ClosedBezierPath>().ForEach(elem => elem.TextLink.LinkObjectUpdated -= NotifyPropertyChanges);
                // The removal first makes adding idempotent: an element re-added without having
                // been removed still ends up with one handler.
                e.NewItems?.OfType<ClosedBezierPath>().ForEach(elem => { elem.TextLink.LinkObjectUpdated -= NotifyPropertyChanges; elem.TextLink.LinkObjectUpdated += NotifyPropertyChanges; });

                NotifyPropertyChanges();
            };
        }

        /// <summary>
        /// Links that already hold a capture object are edited in place, and any other link
        /// receives a capture object.
        /// </summary>
        private void UpdateCaptureElapsedTimeFormat(TimerFormatStyle hourFormat, TimerFormatStyle minuteFormat, TimerFormatStyle secondFormat, TimerFormatStyle millisecondFormat)
        {
            foreach (var link in TextLinks)
            {
                if (link.LinkedObject is CaptureTextLinkedObject obj)
                {
                    var timerFormat = obj.TimerFormatData;
                    timerFormat.HourFormat = hourFormat;
                    timerFormat.MinuteFormat = minuteFormat;
                    timerFormat.SecondFormat = secondFormat;
                    timerFormat.MillisecondFormat = millisecondFormat;
                }
                else
                {
                    // The property re-reads the first link each iteration. After the first link is
                    // converted, later replacements clone it, keeping its capture type, instead of
                    // starting blank.
                    var newObj = CaptureTextLinkedObject?.Clone() as CaptureTextLinkedObject ?? new CaptureTextLinkedObject();
                    newObj.TimerFormatData.HourFormat = hourFormat;
                    newObj.TimerFormatData.MinuteFormat = minuteFormat;
                    newObj.TimerFormatData.SecondFormat = secondFormat;
                    newObj.TimerFormatData.MillisecondFormat = millisecondFormat;
                    link.LinkedObject = newObj;
                }
            }

            NotifyPropertyChanges();
        }
    }
}
