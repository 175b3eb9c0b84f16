/*
 * A view model edits the text links of the closed Bezier path elements selected in the slide
 * editor. It builds one sub view model per link kind, and each one receives the same shared
 * selection collection. It raises change notifications when the selection changes, when the timer
 * list changes, or when a selected element's linked object changes. Setting LinkedTextType gives
 * each selected element a fresh linked object from GenerateLinkedObject, inside a commit on the
 * first element's undo stack. The timer and element commands set the type first and then fill the
 * chosen source into the new objects. TimerTextLinkVM only wraps a formatting view model.
 */
namespace ProPresenter.ViewModels
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows.Controls;
	using System.Windows.Data;
	using Pro.Common.Collections;
	using Pro.Common.Components;
	using Pro.Common.Components.Reversibility;
	using Pro.Editor;
	using Pro.UI.Components;
	using ProPresenter.DO;
	using ProPresenter.DO.Preferences;
	using ProPresenter.DO.Slide.Custom;
	using ProPresenter.DO.Slide.Custom.Elements;
	using ProPresenter.DO.Slide.Links;
	using ProPresenter.DO.Timer;
	using ProPresenter.UI.ViewModels;
	using ProPresenter.ViewModels.Editor.Links;

	public class TextLinkVM : LinkedNotifyPropertyChangedBase, ITextLinkVM
	{
		#region ITextLinkVM Implementation

		public IClockTextLinkVM ClockTextLinkVM { get; }

		public ITimerTextLinkVM TimerTextLinkVM { get; }

		public IVideoCountdownLinkVM VideoCountdownLinkVM { get; }

		public ProPresenter.UI.ViewModels.IAudioCountdownVM AudioCountdownLinkVM { get; }

		public IStageMessageTextLinkVM StageMessageTextLinkVM { get; }

		public ISlideTextLinkVM SlideTextLinkVM { get; }

		public IGroupNameTextLinkVM GroupNameTextLinkVM { get; }

		public IPlaylistItemTextLinkVM PlaylistItemTextLinkVM { get; }

		public IAutoAdvanceTextLinkVM AutoAdvanceTextLinkVM { get; }

		public ICaptureTextLinkVM CaptureTextLinkVM { get; }

		public ProPresenter.UI.ViewModels.ISlideCountTextLinkVM SlideCountTextLinkVM { get; }

		public ProPresenter.UI.ViewModels.ISlideLabelTextLinkVM SlideLabelTextLinkVM { get; }

		public ProPresenter.UI.ViewModels.IPresentationNameTextLinkVM PresentationNameTextLinkVM { get; }

		public IFileFeedLinkVM FileFeedLinkVM { get; }

		public IRssFeedLinkVM RssFeedLinkVM { get; }

		private CustomSlide _selectedSlide;

		public CustomSlide SelectedSlide 
		{
			get =>  _selectedSlide;
			set => SetValue(nameof(SelectedSlide), ref _selectedSlide, value);
		}

		#endregion

		#region Private Members

		private readonly TimersDocument _timerDocument;

		/// <summary>
		/// This is the same collection instance that every sub view model receives; it may hold
		/// canvas elements that are not ClosedBezierPath, which SelectedElements filters out.
		/// </summary>
		private readonly ObservableCollection<ICanvasElement> _selectedElements;

		/// <summary>
		/// The filter is re-run on every enumeration, so it always reflects the current contents of
		/// the selection.
		/// </summary>
		private IEnumerable<ClosedBezierPath> SelectedElements => _selectedElements.OfType<ClosedBezierPath>();

		/// <summary>
		/// The getter prefers the element in edit mode. For a selection of [A, B] where only B is
		/// in edit mode, it returns B. It is null when no Bezier path is selected, and the getters
		/// below then fall back to false, None or null.
		/// </summary>
		private ClosedBezierPath FirstElement => 
			SelectedElements.FirstOrDefault(e => e.IsEditModeActive) ?? SelectedElements.FirstOrDefault();

		/// <summary>
		/// This is null when nothing is selected, so every BeginCommit and EndCommit call below is
		/// skipped rather than failing.
		/// </summary>
		private UndoStack UndoStack => FirstElement?.UndoStack;

		private EditMode _editMode;

		private TimerData _selectedTimerData;

		public EditMode EditMode
		{
			get => _editMode;
			set => SetValue(nameof(EditMode), ref _editMode, value, () =>
			{
				// Have to make this call since the AvailableLinkedTextTypes depend on a different value
				OnPropertyChanged(nameof(this.AvailableLinkedTextTypes));
			});
		}

		public TimerCollection AvailableTimerCollection => _timerDocument.Timers;

		/// <summary>
		/// These are the other Bezier paths on the slide that can serve as an element-text source:
		/// not in the selection and not themselves linked as ElementText. The result is null when
		/// no slide is set.
		/// </summary>
		public IEnumerable<ClosedBezierPath> AvailableElementsCollection => 
			SelectedSlide?.Elements?.OfType<ClosedBezierPath>().Where(e =>
				!SelectedElements.Contains(e) && e.TextLink.LinkedObject?.LinkedTextType != LinkedTextType.ElementText);

		#endregion

		#region Constructors

		/// <summary>
		/// Each sub view model is handed the same selectedElements reference, so they all observe
		/// the same selection.
		/// </summary>
		public TextLinkVM(TimersDocument timerDocument, ObservableCollection<ICanvasElement> selectedElements)
		{
			ClockTextLinkVM = new ClockTextLinkVM(selectedElements);
			TimerTextLinkVM = new TimerTextLinkVM(selectedElements);
			VideoCountdownLinkVM = new VideoCountdownLinkVM(selectedElements);
			AudioCountdownLinkVM = new AudioCountdownVM(selectedElements);
			StageMessageTextLinkVM = new StageMessageTextLinkVM(selectedElements);
			SlideTextLinkVM = new SlideTextLinkVM(selectedElements);
			GroupNameTextLinkVM = new GroupNameTextLinkVM(selectedElements);
			PlaylistItemTextLinkVM = new PlaylistItemTextLinkVM(selectedElements);
			CaptureTextLinkVM = new CaptureTextLinkVM(selectedElements);
			AutoAdvanceTextLinkVM = new AutoAdvanceTextLinkVM(selectedElements);
			SlideCountTextLinkVM = new SlideCountTextLinkVM(selectedElements);
			SlideLabelTextLinkVM = new SlideLabelTextLinkVM(selectedElements);
			PresentationNameTextLinkVM = new PresentationNameTextLinkVM(selectedElements);
			FileFeedLinkVM = new FileFeedLinkVM(selectedElements);
			RssFeedLinkVM = new RssFeedLinkVM(selectedElements);

			_timerDocument = timerDocument;
			// A null timer document skips this subscription, so the available types then refresh
			// only through selection or EditMode changes.
			if (_timerDocument != null)
				_timerDocument.Timers.CollectionChanged += (s, e) => OnPropertyChanged(nameof(AvailableLinkedTextTypes));

			_selectedElements = selectedElements;
			_selectedElements.CollectionChanged += (s, e) =>
			{
				// Elements leaving the selection stop reporting link updates to this view model.
				e.OldItems?.OfType<ClosedBezierPath>().ForEach(elem => elem.TextLink.LinkObjectUpdated -= TextLink_LinkObjectUpdated);
				// The handler is removed before it is added, so an element added twice ends up
				// with one subscription and TextLink_LinkObjectUpdated fires once per update.
				e.NewItems?.OfType<ClosedBezierPath>().ForEach(elem => { elem.TextLink.LinkObjectUpdated -= TextLink_LinkObjectUpdated; elem.TextLink.LinkObjectUpdated += TextLink_LinkObjectUpdated; });
				// The subscriptions are updated first, and then every selection-dependent property
				// is raised.
				NotifyPropertyChanges();
			};

			// This registers the two SlideTextLinkVM property names with
			// DisablePreserveFormatControls, because that value is computed from them.
			LinkProperties(new[] { nameof(SlideTextLinkVM.PreserveNotesFormat), nameof(SlideTextLinkVM.SlideTextSourceMode) }, nameof(DisablePreserveFormatControls));

			SlideTextLinkVM.PropertyChanged += RaiseLinkedValues;
		}

		#endregion

		#region Link Invalidation Methods

		/// <summary>
		/// This runs when a selected element's TextLink reports a new linked object. It raises only
		/// the properties read from that linked object.
		/// </summary>
		private void TextLink_LinkObjectUpdated()
		{
			OnPropertyChanged(nameof(LinkedTextType));
			OnPropertyChanged(nameof(SelectedTimerTextLink));
			OnPropertyChanged(nameof(SelectedElementTextLink));
		}

		/// <summary>
		/// This is raised after every selection change, because each of these values is computed
		/// from SelectedElements or FirstElement.
		/// </summary>
		private void NotifyPropertyChanges()
		{
			OnPropertyChanged(nameof(LinkedTextType));
			OnPropertyChanged(nameof(IsTextLinkEnabled));
			OnPropertyChanged(nameof(AvailableLinkedTextTypes));
			OnPropertyChanged(nameof(AvailableElementsCollection));
			OnPropertyChanged(nameof(SelectedTimerTextLink));
			OnPropertyChanged(nameof(SelectedElementTextLink));
			OnPropertyChanged(nameof(CanModifyTextLink));
		}

		#endregion

		#region Text Link Properties

		public bool IsTextLinkEnabled
		{
			// The value comes from the first element only, so in a mixed selection it shows that
			// element's state.
			get => FirstElement?.TextLink.IsEnabled == true;
			set
			{
				// When modification is not allowed, the set is silently ignored and no undo commit
				// is opened.
				if (!CanModifyTextLink) return;

				UndoStack?.BeginCommit(UndoActionTypes.SetTextLinkEnabled.ToAction());
				// The new value is applied to every selected path, even though the getter reads
				// only FirstElement.
				SelectedElements.ForEach(e => e.TextLink.IsEnabled = value);
				OnPropertyChanged(nameof(IsTextLinkEnabled));
				
				// Changing IsTextLinkEnabled can change DisablePreserveFormatControls as well - they share a control display condition
				OnPropertyChanged(nameof(DisablePreserveFormatControls));

				// The commit is closed after the notifications, and a callback that raises
				// IsTextLinkEnabled again is passed to it.
				UndoStack?.EndCommit(null, () => OnPropertyChanged(nameof(IsTextLinkEnabled)), true);
			}
		}

		public CompositeCollection AvailableLinkedTextTypes
		{
			get
			{
				// A new collection is built on every read, so raising this property makes bound
				// lists re-read the menu.
				var types = new CompositeCollection();
				types.AddRange(this.GetAvailableLinkTypes(), true);
				return types;
			}
		}

		public LinkedTextType LinkedTextType
		{
			// The getter yields None when there is no element or its link has no linked object.
			get => FirstElement?.TextLink.LinkedObject?.LinkedTextType ?? LinkedTextType.None;
			set
			{
				UndoStack?.BeginCommit(UndoActionTypes.SetTextLinkType.ToAction());
				// Only elements whose current type differs get a new object, so an element already
				// of that type keeps its existing settings.
				SelectedElements
					.Where(e => e.TextLink.LinkedObject?.LinkedTextType != value)
					.ForEach(e => e.TextLink.LinkedObject = GenerateLinkedObject(value));
				OnPropertyChanged(nameof(LinkedTextType));
				UndoStack?.EndCommit();
			}
		}

		/// <summary>
		/// This is null when the first element's link is of another type.
		/// </summary>
		public TimerLinkedObject SelectedTimerTextLink => FirstElement?.TextLink.LinkedObject as TimerLinkedObject;

		public ElementTextLinkedObject SelectedElementTextLink => FirstElement?.TextLink.LinkedObject as ElementTextLinkedObject;

		/// <summary>
		/// A new command instance is created on each read. A null timer cannot execute.
		/// </summary>
		public ICommand<TimerData> TimerTextLinkCommand =>
			new RelayCommand<TimerData>(this.OnSetTimerTextLinkedCommand, t => t != null);

		public ICommand<ClosedBezierPath> ElementTextLinkCommand => new RelayCommand<ClosedBezierPath>(this.OnElementTextLinkCommand, p => p != null);

		/// <summary>
		/// This command's CanExecute is the only place CanModifyTextLink gates a type change; the
		/// LinkedTextType setter itself does not check it.
		/// </summary>
		public ICommand<LinkedTextType> TextLinkCommand => new RelayCommand<LinkedTextType>(
			l =>
			{
				LinkedTextType = l;
			},
			l => CanModifyTextLink);

		/// <summary>
		/// The value is true only when the link is enabled, notes formatting is preserved, and the
		/// source is PresentationNotes.
		/// </summary>
		public bool DisablePreserveFormatControls => 
			IsTextLinkEnabled && 
			SlideTextLinkVM.PreserveNotesFormat && 
			SlideTextLinkVM.SlideTextSourceMode == SlideTextSourceMode.PresentationNotes;

		/// <summary>
		/// Outside RemoteDisplay the value is always true. In RemoteDisplay it is true when the
		/// first element's link is disabled or when a CCLI link exists elsewhere on the slide. For
		/// example, with the link enabled and the only CCLI link inside the selection, it is false.
		/// </summary>
		public bool CanModifyTextLink => EditMode != EditMode.RemoteDisplay ||
			(EditMode == EditMode.RemoteDisplay && 
				(!IsTextLinkEnabled || CCLILinksRemain())
		);

		#endregion

		#region General Logic

		/// <summary>
		/// This is a lazy iterator read in order by AddRange. Separator items split the menu into
		/// groups, and some groups appear conditionally.
		/// </summary>
		private IEnumerable<object> GetAvailableLinkTypes()
		{
			// CCLIText is offered only in RemoteDisplay and heads the list there.
			if (EditMode == EditMode.RemoteDisplay)
			{
				yield return LinkedTextType.CCLIText;
				yield return new Separator();
			}

			// ElementText is offered only when another element on the slide can be its source.
			if (AvailableElementsCollection?.Any() == true)
			{
				yield return LinkedTextType.ElementText;
				yield return new Separator();
			}

			yield return LinkedTextType.SlideText;
			yield return LinkedTextType.SlideTextFollowing;
			yield return new Separator();

			// TimerText is offered only when at least one timer exists.
			if (AvailableTimerCollection.Any())
				yield return LinkedTextType.TimerText;

			yield return LinkedTextType.ClockText;
			yield return new Separator();

			yield return LinkedTextType.StageMessageText;
			yield return LinkedTextType.VideoCountdown;
			yield return LinkedTextType.AudioCountdown;
			yield return LinkedTextType.PlaylistGroupText;
			yield return LinkedTextType.SlideLabelText;
			yield return LinkedTextType.SlideCountText;
			yield return LinkedTextType.PresentationNameText;
			yield return LinkedTextType.PlaylistItemText;
			yield return LinkedTextType.CaptureText;
			yield return LinkedTextType.AutoAdvanceCountdown;
			yield return LinkedTextType.PresentationNotesText;
			yield return new Separator();

			yield return LinkedTextType.FileFeedText;
			yield return LinkedTextType.RssFeedText;
		}

		/// <summary>
		/// _selectedTimerData is stored before LinkedTextType is set, so newly generated
		/// TimerLinkedObjects receive it. Elements that were already TimerText keep their object
		/// and are reassigned by the loop below. The setter opens its own commit inside this one.
		/// </summary>
		private void OnSetTimerTextLinkedCommand(TimerData timerData)
		{
			UndoStack?.BeginCommit(UndoActionTypes.SetTextLinkType.ToAction());
			_selectedTimerData = timerData;
			LinkedTextType = LinkedTextType.TimerText;
			SelectedElements.Select(e => e.TextLink.LinkedObject)
				.OfType<TimerLinkedObject>().ForEach(t => t.TimerData = _selectedTimerData);
			UndoStack?.EndCommit();
		}

		/// <summary>
		/// The type is switched first so that every selected link is an ElementTextLinkedObject
		/// before its Element is assigned.
		/// </summary>
		private void OnElementTextLinkCommand(ClosedBezierPath element)
		{
			UndoStack?.BeginCommit(UndoActionTypes.SetTextLinkElementSource.ToAction());
			LinkedTextType = LinkedTextType.ElementText;

			SelectedElements.Select(e => e.TextLink.LinkedObject)
				.OfType<ElementTextLinkedObject>().ForEach(t => t.Element = element);
			UndoStack?.EndCommit();
		}

		/// <summary>
		/// Each call returns a new object, so no two elements share one. TimerText uses the last
		/// timer chosen through the timer command, which can be null, and passes CloneItems of the
		/// app's default color triggers.
		/// </summary>
		private ILinkedTextObject GenerateLinkedObject(LinkedTextType type)
		{
			switch (type)
			{
				case LinkedTextType.CCLIText:
					return new CCLITextLinkedObject();
				case LinkedTextType.ClockText:
					return new ClockTextLinkedObject(new ClockData());
				case LinkedTextType.ElementText:
					return new ElementTextLinkedObject();
				case LinkedTextType.TimerText:
					return new TimerLinkedObject(_selectedTimerData, ProPresenter.DO.Preferences.App.Settings.DefaultColorTriggers.CloneItems());
				case LinkedTextType.StageMessageText:
					return new StageMessageLinkedObject();
				case LinkedTextType.SlideText:
					return new SlideTextLinkedObject(SlideTargetSourceMode.CurrentSlide, SlideTextSourceMode.Text);
				case LinkedTextType.SlideTextFollowing:
					return new SlideTextLinkedObject(SlideTargetSourceMode.FollowingSlide, SlideTextSourceMode.Text);
				case LinkedTextType.VideoCountdown:
					return new VideoCountdownLinkedObject();
				case LinkedTextType.AudioCountdown:
					return new AudioCountdownLinkedObject();
				case LinkedTextType.PlaylistGroupText:
					return new GroupNameLinkedObject();
				case LinkedTextType.SlideLabelText:
					return new SlideLabelTextLinkedObject();
				case LinkedTextType.PresentationNameText:
					return new PresentationNameLinkedObject();
				case LinkedTextType.PlaylistItemText:
					return new PlaylistItemLinkedObject();
				case LinkedTextType.AutoAdvanceCountdown:
					return new AutoAdvanceLinkedObject();
				case LinkedTextType.PresentationNotesText:
					return new PresentationNotesLinkedObject();
				case LinkedTextType.CaptureText:
					return new CaptureTextLinkedObject();
				case LinkedTextType.SlideCountText:
					return new SlideCountTextLinkedObject();
				case LinkedTextType.FileFeedText:
					return new FileFeedLinkedObject();
				case LinkedTextType.RssFeedText:
					return new RssFeedLinkedObject();
			}

			// None and any type not listed above land here. For example, setting LinkedTextType to
			// None throws as soon as a selected element has another type.
			throw new NotSupportedException("Unsupported Linked Text Type");
		}

		/// <summary>
		/// Determines whether there are other text links of type CCLI within the slide, with no regard to
		/// text links within the currently selected group of elements.
		/// </summary>
		/// <returns>True if any other CCLI type text links are found within the slide</returns>
		private bool CCLILinksRemain()
		{
			// Without a slide there is nothing to search, so the result is false.
			if (SelectedSlide != null)
			{
				// Selected elements are removed first, and then only ClosedBezierPath members are
				// tested for a CCLI linked object.
				return SelectedSlide.Elements.Except(SelectedElements).AnyOf<ClosedBezierPath>(e => e.TextLink.LinkedObject is CCLITextLinkedObject);
			}

			return false;
		}

		#endregion
	}

	/// <summary>
	/// This wraps a single formatting view model for timer links.
	/// </summary>
	public class TimerTextLinkVM : ITimerTextLinkVM
    {
        public IFormatDataVM FormatDataVM { get; }

        public TimerTextLinkVM(ObservableCollection<ICanvasElement> selectedElements)
        {
            // The formatting view model shares the selection and is given the undo action types
            // for setting the timer link and for changing its formatting.
            FormatDataVM = new FormatDataVM(selectedElements, UndoActionTypes.SetTimerTextLink, UndoActionTypes.TimerTextLinkFormattingChange);
        }
    }
}
