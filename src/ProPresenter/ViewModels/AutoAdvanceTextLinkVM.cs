/*
 * Lets the editor read and change the auto-advance settings on the text links of the selected
 * shapes. Only ClosedBezierPath elements in the shared selection collection count. Reads come from
 * the first such element's linked object and fall back to fixed defaults when it has none of the
 * expected type, while writes go to every selected link. Each setter brackets its update with
 * BeginCommit and EndCommit on the first link's undo stack. The update method then rewrites or
 * replaces each link's linked object and raises change notifications for every bound property.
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
    public class AutoAdvanceTextLinkVM : NotifyPropertyChangedBase, IAutoAdvanceTextLinkVM
    {
        private ObservableCollection<ICanvasElement> _selectedElements;

        /// <summary>
        /// Other element kinds are filtered out, so a mixed selection changes only its closed
        /// paths, and an empty result leaves every getter at its default.
        /// </summary>
        private IEnumerable<ClosedBezierPath> SelectedElements => _selectedElements.OfType<ClosedBezierPath>();

        private IEnumerable<TextLink> TextLinks => SelectedElements.Select(e => e.TextLink);

        /// <summary>
        /// Only the first link is consulted. This is null when nothing is selected or the first
        /// link holds another linked object type, which also makes UndoStack null, so setters then
        /// run without a commit.
        /// </summary>
        private AutoAdvanceLinkedObject AutoAdvanceLinkedObject => TextLinks.FirstOrDefault()?.LinkedObject as AutoAdvanceLinkedObject;

        private UndoStack UndoStack => AutoAdvanceLinkedObject?.UndoStack;

        public SourceType AutoAdvanceSource
        {
            get => AutoAdvanceLinkedObject?.AutoAdvanceSource ?? SourceType.PresentationName;
            set
            {
                UndoStack?.BeginCommit(UndoActionTypes.TextLinkSourceUpdated.ToAction());
                UpdateAutoAdvanceLinks(value);
                // UndoStack is read again after the update. If the update replaced the first
                // link's object, this call reaches the new object's stack rather than the one
                // BeginCommit saw.
                UndoStack?.EndCommit();
            }
        }

        public TimerFormatData TimerFormatData => AutoAdvanceLinkedObject?.TimerFormatData;

        public TimerFormatStyle SelectedHourFormat
        {
            get => TimerFormatData?.HourFormat ?? TimerFormatStyle.DoubleDigit;
            set
            {
                // The other three parts are read from the first link. Changing the hour therefore
                // copies the first link's minute, second and millisecond formats onto every
                // selected link along with the new hour.
                UndoStack?.BeginCommit(UndoActionTypes.TextLinkTimerFormatDataUpdated.ToAction());
                UpdateAutoAdvanceTimerFormat(value, SelectedMinuteFormat, SelectedSecondFormat, SelectedMillisecondFormat);
                UndoStack?.EndCommit();
            }
        }

        public TimerFormatStyle SelectedMinuteFormat
        {
            get => TimerFormatData?.MinuteFormat ?? TimerFormatStyle.DoubleDigit;
            set
            {
                UndoStack?.BeginCommit(UndoActionTypes.TextLinkTimerFormatDataUpdated.ToAction());
                UpdateAutoAdvanceTimerFormat(SelectedHourFormat, value, SelectedSecondFormat, SelectedMillisecondFormat);
                UndoStack?.EndCommit();
            }
        }

        public TimerFormatStyle SelectedSecondFormat
        {
            get => TimerFormatData?.SecondFormat ?? TimerFormatStyle.DoubleDigit;
            set
            {
                UndoStack?.BeginCommit(UndoActionTypes.TextLinkTimerFormatDataUpdated.ToAction());
                UpdateAutoAdvanceTimerFormat(SelectedHourFormat, SelectedMinuteFormat, value, SelectedMillisecondFormat);
                UndoStack?.EndCommit();
            }
        }

        public TimerFormatStyle SelectedMillisecondFormat
        {
            get => TimerFormatData?.MillisecondFormat ?? TimerFormatStyle.DoubleDigit;
            set
            {
                UndoStack?.BeginCommit(UndoActionTypes.TextLinkTimerFormatDataUpdated.ToAction());
                UpdateAutoAdvanceTimerFormat(SelectedHourFormat, SelectedMinuteFormat, SelectedSecondFormat, value);
                UndoStack?.EndCommit();
            }
        }

        public AutoAdvanceTextLinkVM(ObservableCollection<ICanvasElement> selectedElements)
        {
            _selectedElements = selectedElements;

            _selectedElements.CollectionChanged += (s, e) =>
            {
                e.OldItems?.OfType<ClosedBezierPath>().ForEach(elem => elem.TextLink.LinkObjectUpdated -= NotifyPropertyChanges);
                // Unsubscribing before subscribing keeps a single handler when an element that is
                // still subscribed arrives again.
                e.NewItems?.OfType<ClosedBezierPath>().ForEach(elem => { elem.TextLink.LinkObjectUpdated -= NotifyPropertyChanges; elem.TextLink.LinkObjectUpdated += NotifyPropertyChanges; });

                NotifyPropertyChanges();
            };
        }

        /// <summary>
        /// Raises every bound property, because a selection change or a linked-object swap can
        /// change all of them at once.
        /// </summary>
        private void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(AutoAdvanceSource));
            OnPropertyChanged(nameof(TimerFormatData));
            OnPropertyChanged(nameof(SelectedHourFormat));
            OnPropertyChanged(nameof(SelectedMinuteFormat));
            OnPropertyChanged(nameof(SelectedSecondFormat));
            OnPropertyChanged(nameof(SelectedMillisecondFormat));
        }

        private void UpdateAutoAdvanceLinks(SourceType value)
        {
            foreach (var link in TextLinks)
            {
                if (link.LinkedObject is AutoAdvanceLinkedObject obj)
                {
                    obj.AutoAdvanceSource = value;
                }
                else
                {
                    // A link holding another linked object type gets a fresh object with only the
                    // source set, so its timer format keeps whatever the constructor gives.
                    link.LinkedObject = new AutoAdvanceLinkedObject
                    {
                        AutoAdvanceSource = value
                    };
                }
            }

            NotifyPropertyChanges();
        }

        private void UpdateAutoAdvanceTimerFormat(TimerFormatStyle hourFormat, TimerFormatStyle minuteFormat, TimerFormatStyle secondFormat, TimerFormatStyle millisecondFormat)
        {
            foreach (var link in TextLinks)
            {
                if (link.LinkedObject is AutoAdvanceLinkedObject obj)
                {
                    var timerFormat = obj.TimerFormatData;
                    timerFormat.HourFormat = hourFormat;
                    timerFormat.MinuteFormat = minuteFormat;
                    timerFormat.SecondFormat = secondFormat;
                    timerFormat.MillisecondFormat = millisecondFormat;
                }
                else
                {
                    // The first link is re-read on every pass, so once it has been converted,
                    // later links clone its settings. For example, if the first link holds another
                    // type, pass one builds a new object and every later non-matching link copies
                    // that object.
                    var newObj = AutoAdvanceLinkedObject?.Clone() as AutoAdvanceLinkedObject ?? new AutoAdvanceLinkedObject();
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
