/*
 * Exposes the clock-format settings of the clock text links on the selected closed bezier path
 * elements for data binding, and writes edits back to them. Getters read the first selected path's
 * ClockTextLinkedObject and fall back to Short formats, false, empty text or null when it has
 * none. Format setters apply the change to every selected path's link inside an undo commit. The
 * view model listens to selection changes and to each selected path's LinkObjectUpdated event, so
 * bound views re-read all properties whenever either changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

using Pro.Common.Collections;
using Pro.Common.Components.Reversibility;
using Pro.Editor;
using Pro.Localization;
using Pro.UI.Components;

using ProPresenter.DO;
using static ProPresenter.DO.Preferences.App;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.DO.Timer;

namespace ProPresenter.ViewModels
{
    public class ClockTextLinkVM : Pro.Common.Components.NotifyPropertyChangedBase, ProPresenter.UI.ViewModels.IClockTextLinkVM
    {
        private ObservableCollection<ICanvasElement> _selectedElements;
        /// <summary>
        /// Only ClosedBezierPath elements contribute, and the query is re-run on every access, so
        /// it follows the current selection.
        /// </summary>
        private IEnumerable<TextLink> TextLinks => _selectedElements.OfType<ClosedBezierPath>().Select( e => e.TextLink );
        /// <summary>
        /// Null when no path is selected or the first path's link is not a clock link; with a text
        /// path followed by a clock path selected, every getter returns its fallback.
        /// </summary>
        private ClockTextLinkedObject ClockTextLinkedObject => TextLinks.FirstOrDefault()?.LinkedObject as ClockTextLinkedObject;
        /// <summary>
        /// With no clock link this is null, and the setters run without any undo commit.
        /// </summary>
        private UndoStack UndoStack => ClockTextLinkedObject?.UndoStack;

        public FormatLength DateFormat
        {
            get => ClockTextLinkedObject?.ClockData.DateFormatLength ?? FormatLength.Short;
            set
            {
                // The current TimeFormat and Use24HourFormat are passed along, so after any change
                // every selected link holds all three values of the first clock link, not only the
                // edited one.
                UndoStack?.BeginCommit( new TaggedUndoAction<UndoActionTypes>( UndoActionTypes.ChangingClockTextLinkObjectDateFormat ) );
                SetToClockTextLinkedObject( value, TimeFormat, Use24HourFormat );
                // NotifyPropertyChanges is handed to EndCommit as a callback rather than raising a
                // single property change here.
                UndoStack?.EndCommit( null, NotifyPropertyChanges );
            }
        }

        public FormatLength TimeFormat
        {
            get => ClockTextLinkedObject?.ClockData.TimeFormatLength ?? FormatLength.Short;
            set
            {
                UndoStack?.BeginCommit( new TaggedUndoAction<UndoActionTypes>( UndoActionTypes.ChangingClockTextLinkObjectTimeFormat ) );
                SetToClockTextLinkedObject( DateFormat, value, Use24HourFormat );
                UndoStack?.EndCommit( null, NotifyPropertyChanges );
            }
        }

        public bool Use24HourFormat
        {
            get => ClockTextLinkedObject?.ClockData.Use24HourFormat ?? false;
            set
            {
                UndoStack?.BeginCommit( new TaggedUndoAction<UndoActionTypes>( UndoActionTypes.ChangingClockTextLinkObjectUse24HourFormat ) );
                SetToClockTextLinkedObject( DateFormat, TimeFormat, value );
                UndoStack?.EndCommit( null, NotifyPropertyChanges );
            }
        }

        public string DisplayFormatText
        {
            get => ClockTextLinkedObject?.DisplayFormatText ?? string.Empty;
            set
            {
                // This edits only the first clock link, outside any undo commit, unlike the format
                // setters.
                if ( ClockTextLinkedObject is not null )
                {
                    ClockTextLinkedObject.DisplayFormatText = value;
                    OnPropertyChanged( nameof(DisplayFormatText) );
                }
            }
        }

        public ClockTokenCollection ClockTokens => ClockTextLinkedObject?.Tokens;
        public ClockData ClockData => ClockTextLinkedObject?.ClockData;

        /// <summary>
        /// Enabled when the first link's ClockData compares unequal to the stored default under
        /// ClockData's != operator.
        /// </summary>
        public ICommand SaveAsDefaultCommand => new RelayCommand( OnSaveAsDefaultCommand, () => ClockTextLinkedObject?.ClockData != Settings.DefaultClockData );
        public ICommand ResetToDefaultCommand => new RelayCommand( OnResetToDefaultCommand, () => ClockTextLinkedObject?.ClockData != Settings.DefaultClockData );

        public ClockTextLinkVM( ObservableCollection<ICanvasElement> selectedElements )
        {
            _selectedElements = selectedElements;
            // The constructor subscribes only to later changes; paths already in the collection
            // get no LinkObjectUpdated handler until they are re-added.
            _selectedElements.CollectionChanged += SelectedElements_CollectionChanged;
        }

        private void SetToClockTextLinkedObject( ClockData clockData )
        {
            SetToClockTextLinkedObject( clockData.DateFormatLength, clockData.TimeFormatLength, clockData.Use24HourFormat );
        }

        /// <summary>
        /// Clock links are updated in place; any other link type is replaced by a new clock link
        /// built from the three values, converting that path to a clock link.
        /// </summary>
        private void SetToClockTextLinkedObject( FormatLength dateFormat, FormatLength timeFormat, bool use24HourFormat )
        {
            foreach ( TextLink textLink in TextLinks )
            {
                // Update the existing ClockTextLinkedObject instead of replacing with a completely new one, so we don't lose the existing tokens
                if ( textLink.LinkedObject.LinkedTextType == LinkedTextType.Clock )
                {
                    // Relies on LinkedTextType.Clock meaning the object is a
                    // ClockTextLinkedObject.
                    var clockTextLink = textLink.LinkedObject as ClockTextLinkedObject;
                    clockTextLink.ClockData.DateFormatLength = dateFormat;
                    clockTextLink.ClockData.TimeFormatLength = timeFormat;
                    clockTextLink.ClockData.Use24HourFormat = use24HourFormat;
                }
                else
                {
                    textLink.LinkedObject = new ClockTextLinkedObject( new ClockData() { DateFormatLength = dateFormat, TimeFormatLength = timeFormat, Use24HourFormat = use24HourFormat } );
                }
            }
        }

        private void SelectedElements_CollectionChanged( object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e )
        {
            e.OldItems?.OfType<ClosedBezierPath>().ForEach( i => i.TextLink.LinkObjectUpdated -= NotifyPropertyChanges );
            // Removing the handler before adding it keeps a path that is added twice from getting
            // two subscriptions, so each update raises the notifications once.
            e.NewItems?.OfType<ClosedBezierPath>().ForEach( i => { i.TextLink.LinkObjectUpdated -= NotifyPropertyChanges; i.TextLink.LinkObjectUpdated += NotifyPropertyChanges; } );
            NotifyPropertyChanges();
        }

        private void NotifyPropertyChanges()
        {
            OnPropertyChanged( nameof(DateFormat) );
            OnPropertyChanged( nameof(TimeFormat) );
            OnPropertyChanged( nameof(Use24HourFormat) );
            OnPropertyChanged( nameof(DisplayFormatText) );
            OnPropertyChanged( nameof(ClockData) );
            OnPropertyChanged( nameof(ClockTokens) );
        }

        /// <summary>
        /// Stores the first clock link's ClockData, or null when there is none, as the default.
        /// </summary>
        private void OnSaveAsDefaultCommand() => Settings.DefaultClockData = ClockData;

        private void OnResetToDefaultCommand()
        {
            UndoStack?.BeginCommit( new TaggedUndoAction<UndoActionTypes>( UndoActionTypes.ChangingClockTextLinkObjectToDefaultClockData ) );
            // Only the date format, time format and 24-hour flag are taken from the default; each
            // link's tokens and display text stay as they are.
            SetToClockTextLinkedObject( Settings.DefaultClockData );
            // Unlike the format setters, no notification callback is passed here.
            UndoStack?.EndCommit( null, null, false );
        }
    }
}
