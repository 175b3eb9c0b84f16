/*
 * Backs the props list: it shows the cues of the props presentation's default arrangement,
 * filtered by name, and passes clipboard, add, delete, reorder, trigger and media-drop actions on
 * to that presentation or to the trigger service. Props pairs each arranged cue with its slide
 * cue, and FilteredProps sits on top of it for the view. SelectedItems is the shared selection
 * that most commands read. Two transition handlers run side by side. One sets the global props
 * transition, which is stored both in the presentation and in the core manager. The other sets
 * per-slide transitions on the selected cues.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Collections.Notifying;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Common.FileSystem;
using Pro.Common.Mathematics;
using Pro.DO.Transitions;
using Pro.Editor;
using Pro.UI.Commands;
using Pro.UI.Components;
using Pro.UI.Controls;
using Pro.UI.Transitions;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Custom.Elements.Fills;
using ProPresenter.DO.Slide.Custom.Elements.Shapes;
using ProPresenter.DO.Themes;
using ProPresenter.UI;
using ProPresenter.UI.Commands;
using ProPresenter.UI.Props;
using ProPresenter.UI.Thumbnails;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels.Editor;

namespace ProPresenter.ViewModels;

public class PropsVM : LinkedNotifyPropertyChangedBase, IPropsVM, IDragDropCollection<SlideCue>
{
	private readonly CoreManager _manager;

	private readonly ITriggering _service;

	private SlideCue _selectedItem;

	private SlideCue _activeItem;

	private int _rowCapacity;

	private string _filterText;

	private bool _renameNextItem;

	private readonly TransitionHandler _propTransitionHandler;

	private readonly IMediaProvider _mediaProvider;

	/// <summary>
	/// Yields the manager's active props in reverse order, so taking LastOrDefault here gives the
	/// first entry of the manager's own list.
	/// </summary>
	public IEnumerable<ArrangedCue> ActiveProps => Enumerable.Reverse(_manager.ActiveProps);

	public ObservableCollection<SlideCue> SelectedItems { get; }

	public SlideCue SelectedItem
	{
		get
		{
			return _selectedItem;
		}
		set
		{
			SetValue(ref _selectedItem, value, "SelectedItem");
		}
	}

	public SlideCue ActiveItem
	{
		get
		{
			return _activeItem;
		}
		set
		{
			SetValue(ref _activeItem, value, "ActiveItem");
		}
	}

	public PropsPresentation Presentation => DataVault.PropsPresentation;

	public ssAPIOutput OutputController { get; }

	public TransitionHandler TransitionHandler { get; }

	public TransitionParameters SelectedTransition
	{
		get
		{
			// With no stored transition, the getter falls back to the cut preset's parameters.
			if (Presentation.SelectedTransition != null)
			{
				return Presentation.SelectedTransition;
			}
			return TransitionHandler.Set.CutTransition.Preset.Parameters;
		}
		set
		{
			// Both the presentation and the core manager are written, so the stored value and the
			// one the manager holds stay the same.
			Presentation.SelectedTransition = value;
			_manager.PropsTransition = value;
		}
	}

	public int RowCapacity
	{
		get
		{
			return _rowCapacity;
		}
		set
		{
			// The callback writes the new value n back to the app settings.
			SetValue(ref _rowCapacity, value, "RowCapacity", delegate(int o, int n)
			{
				ProPresenter.DO.Preferences.App.Settings.PropsViewerRowCapacity = n;
			});
		}
	}

	public string FilterText
	{
		get
		{
			return _filterText;
		}
		set
		{
			// Refreshing the filtered collection makes FilterCues run again against the new text.
			SetValue(ref _filterText, value, "FilterText", FilteredProps.Refresh);
		}
	}

	/// <summary>
	/// Stays in the order of the default arrangement's cues and exposes each arranged cue's Source;
	/// its indices decide the order of copy and paste.
	/// </summary>
	private PairedCollection<ArrangedCue, SlideCue> Props { get; }

	public FilteredObservableCollection<SlideCue> FilteredProps { get; }

	public bool RenameNextItem
	{
		get
		{
			return _renameNextItem;
		}
		set
		{
			SetValue(ref _renameNextItem, value, "RenameNextItem");
		}
	}

	public ICommand<ShowSource> EditPropsCommand
	{
		get
		{
			Action<ShowSource> execute = OnEditPropsCommand;
			return new RelayCommand<ShowSource>(execute);
		}
	}

	public ICommand CopyCommand
	{
		get
		{
			Action execute = OnCopyCommand;
			// Like Cut, Duplicate and Delete, Copy can run only while at least one cue is
			// selected; each get builds a new command object.
			Func<bool> func = delegate
			{
				if (SelectedItems.Any())
				{
					return true;
				}
				return false;
			};
			return new RelayCommand(execute, func);
		}
	}

	public ICommand CutCommand
	{
		get
		{
			Action execute = OnCutCommand;
			Func<bool> func = delegate
			{
				if (SelectedItems.Any())
				{
					return true;
				}
				return false;
			};
			return new RelayCommand(execute, func);
		}
	}

	public ICommand PasteCommand
	{
		get
		{
			Action execute = OnPasteCommand;
			Func<bool> func = ClipboardManagerHelper.CanPasteIntoCollection<SlidesCopyData>;
			return new RelayCommand(execute, func);
		}
	}

	public ICommand DuplicateCommand
	{
		get
		{
			Action execute = OnDuplicateCommand;
			Func<bool> func = delegate
			{
				if (SelectedItems.Any())
				{
					return true;
				}
				return false;
			};
			return new RelayCommand(execute, func);
		}
	}

	public ICommand DeleteCommand
	{
		get
		{
			Action execute = OnDeleteCommand;
			Func<bool> func = delegate
			{
				if (SelectedItems.Any())
				{
					return true;
				}
				return false;
			};
			return new RelayCommand(execute, func);
		}
	}

	public ICommand AddSlideCommand
	{
		get
		{
			Action execute = OnAddSlideCommand;
			return new RelayCommand(execute);
		}
	}

	public ICommand<DragDropCommandParameters<SlideCue, PresentationBase>> MoveToCommand
	{
		get
		{
			Action<DragDropCommandParameters<SlideCue, PresentationBase>> execute = OnMoveToCommand;
			return new RelayCommand<DragDropCommandParameters<SlideCue, PresentationBase>>(execute);
		}
	}

	public ICommand<SlideCue> TogglePropCommand
	{
		get
		{
			Action<SlideCue> execute = OnTogglePropCommand;
			Predicate<SlideCue> predicate = (SlideCue c) => c != null;
			return new RelayCommand<SlideCue>(execute, predicate);
		}
	}

	public ICommand<UIElement> TransitionCommand
	{
		get
		{
			Action<UIElement> execute = OnTransitionCommand;
			Predicate<UIElement> predicate = delegate(UIElement e)
			{
				if (e != null && SelectedItems.Any())
				{
					return true;
				}
				return false;
			};
			return new RelayCommand<UIElement>(execute, predicate);
		}
	}

	public ICommand<DropMediaCommandParameters> DropFilesCommand
	{
		get
		{
			Action<DropMediaCommandParameters> execute = OnDropFilesCommand;
			Predicate<DropMediaCommandParameters> predicate = (DropMediaCommandParameters p) => p != null;
			return new RelayCommand<DropMediaCommandParameters>(execute, predicate);
		}
	}

	public ICommand<DropMediaCommandParameters> DropMediaCueCommand
	{
		get
		{
			Action<DropMediaCommandParameters> execute = OnDropMediaCueCommand;
			Predicate<DropMediaCommandParameters> predicate = (DropMediaCommandParameters p) => p != null;
			return new RelayCommand<DropMediaCommandParameters>(execute, predicate);
		}
	}

	public event Action<CustomPresentation> EditProps;

	public PropsVM(CoreManager manager, ssAPIOutput outputController, IMediaProvider mediaProvider = null)
	{
		// The row capacity starts from the saved settings, so the first SetValue call can write it
		// back.
		_rowCapacity = ProPresenter.DO.Preferences.App.Settings.PropsViewerRowCapacity;
		_filterText = string.Empty;
		SelectedItems = new ObservableCollection<SlideCue>();
		_manager = manager;
		_service = new TriggerService(manager);
		OutputController = outputController;
		IMediaProvider resolvedMediaProvider = mediaProvider;
		if (mediaProvider == null)
		{
			// The default provider gets no asset folder (null) unless the advanced setting for
			// managing media automatically is on.
			resolvedMediaProvider = new FillMediaProvider(new FillMediaValidator(), () => FileFilters.VisualFilter, () => (!Advanced.Settings.ManageMediaAutomatically) ? null : CommonPaths.MediaAssets);
		}
		_mediaProvider = resolvedMediaProvider;
		TransitionHandler = new Pro.DO.Transitions.TransitionHandler(DataVault.Transitions);
		// Reading SelectedTransition here requires DataVault.PropsPresentation to exist already,
		// because the getter reads from it.
		TransitionHandler.ActivateTransition(SelectedTransition);
		TransitionHandler.TransitionFinalized += TransitionUpdated;
		_propTransitionHandler = new Pro.DO.Transitions.TransitionHandler(DataVault.Transitions);
		_propTransitionHandler.TransitionFinalized += PropTransitioUpdated;
		LinkProperties("SelectedTransition", "SelectedTransition");
		// Forwarding the presentation's property changes lets SelectedTransition raise its own
		// change notice when the stored transition changes.
		DataVault.PropsPresentation.PropertyChanged += base.RaiseLinkedValues;
		// Wraps the live arranged-cue collection of the default arrangement, so later additions
		// and removals in the presentation show up in Props.
		Props = new PairedCollection<ArrangedCue, SlideCue>(Presentation.DefaultArrangement.ArrangedCues, (ArrangedCue a) => a.Source);
		FilteredProps = new FilteredObservableCollection<SlideCue>(Props, FilterCues);
		_manager.ActiveProps.CollectionChanged += delegate
		{
			OnPropertyChanged("ActiveProps");
		};
		// Pushes the starting transition to the manager, because the setter is not called during
		// construction.
		_manager.PropsTransition = SelectedTransition;
	}

	private bool FilterCues(SlideCue cue)
	{
		// Matching is a case-insensitive substring test, so filter "logo" matches a cue named
		// "Lower Logo". A blank or whitespace filter lets every cue through.
		if (string.IsNullOrWhiteSpace(FilterText) || cue.Name.ToLowerInvariant().Contains(FilterText.ToLowerInvariant()))
		{
			return true;
		}
		return false;
	}

	private void TransitionUpdated(TransitionParameters newTransition)
	{
		// Goes through the setter, so the new transition reaches both the presentation and the
		// manager before the event is published.
		SelectedTransition = newTransition;
		PropsTransitionEvent.Publish();
	}

	private void OnEditPropsCommand(ShowSource source)
	{
		// An empty props presentation is first sized to the first audience screen arrangement,
		// when one exists, and gets one cue, so the editor never opens on nothing.
		if (!Presentation.DefaultArrangement.ArrangedCues.Any())
		{
			Vector2<double>? screenSize = OutputVault.AudienceScreenArrangementCollection.FirstOrDefault()?.TotalSize;
			if (screenSize.HasValue)
			{
				Presentation.ChangeSize(screenSize.Value);
			}
			Presentation.AddCue();
		}
		this.EditProps?.Invoke(Presentation);
		switch (source)
		{
		case ShowSource.PrimaryMenu:
			MainViewPropsEditorEvent.Publish(MainViewSource.PrimaryMenu);
			break;
		case ShowSource.StageLayout:
			MainViewPropsEditorEvent.Publish(MainViewSource.StageLayout);
			break;
		}
	}

	private void OnCopyCommand()
	{
		// Sorting by Props index copies cues in display order rather than in the order they were
		// selected; ToArray takes a snapshot of the selection.
		IEnumerable<SlideCue> source = from s in SelectedItems.ToArray()
			orderby Props.IndexOf(s)
			select s;
		if (source.Any())
		{
			ClipboardManagerHelper.CopyFromCollection(source.GetSlidesData());
		}
	}

	private void OnCutCommand()
	{
		// Copy must run before delete, because delete clears those cues from the selection.
		OnCopyCommand();
		OnDeleteCommand();
	}

	private void OnPasteCommand()
	{
		// The paste anchor is the selected cue that comes last in display order. With no
		// selection, it is the first entry of the manager's active props.
		SlideCue slideCue = (from s in SelectedItems
			orderby Props.IndexOf(s)
			select s).LastOrDefault();
		if (slideCue == null)
		{
			slideCue = ActiveProps.LastOrDefault()?.Source;
		}
		SlideCue slideCueToGroupAfter = slideCue;
		// The insert index is looked up in the cues of all arrangement groups, flattened into one
		// list.
		IEnumerable<SlidesCopyData> pastedCues = ClipboardManagerHelper.PasteIntoCollection<PresentationBase, SlidesCopyData>(Presentation, Presentation.ArrangementGroups.SelectMany((CueGroup s) => s.Cues).ToArray().IndexOf(slideCueToGroupAfter));
		// The pasted cues replace the selection, limited to those that Props contains.
		SelectedItems.Clear();
		SelectedItems.AddRange(from s in Props
			where pastedCues.SelectMany((SlidesCopyData d) => d.Slides).Contains(s)
			select s);
	}

	private void OnDuplicateCommand()
	{
		// Copy and paste are wrapped in one undo commit, so a duplicate is undone in a single
		// step; the clipboard is the path the cues take.
		Presentation.UndoStack.BeginCommit(UndoActionTypes.CopyCueGroup.ToAction());
		OnCopyCommand();
		OnPasteCommand();
		Presentation.UndoStack.EndCommit();
	}

	private void OnDeleteCommand()
	{
		// The array snapshot keeps SelectedItems from changing while RemoveRange walks it.
		SlideCue[] selectedCues = SelectedItems.ToArray();
		Presentation.RemoveCues(selectedCues);
		SelectedItems.RemoveRange(selectedCues);
		PropsDeleteEvent.Publish();
	}

	private void OnAddSlideCommand()
	{
		// The flag is set before the cue is added, so it is already true when the new item appears
		// in the collection.
		RenameNextItem = true;
		Presentation.AddCue();
		PropsCreateEvent.Publish();
	}

	private void OnMoveToCommand(DragDropCommandParameters<SlideCue, PresentationBase> e)
	{
		// Drops always target the first arrangement group, whichever group the target cue sits in.
		Presentation.MoveCuesTo(e.Items.Select((SlideCue s) => s), e.TargetItem, e.DroppedBefore, isCutCopyPaste: false, Presentation.ArrangementGroups.First(), e.Copy);
	}

	private void OnTogglePropCommand(SlideCue slideCue)
	{
		// Cues are matched by ID, both in the arrangement and in the active list. A cue that is
		// not in the arrangement is ignored.
		ArrangedCue arrangedCue = Presentation.DefaultArrangement.ArrangedCues.FirstOrDefault((ArrangedCue a) => a.Source.ID == slideCue.ID);
		ArrangedCue activeArrangedCue = ActiveProps.FirstOrDefault((ArrangedCue a) => a.Source.ID == slideCue.ID);
		if (arrangedCue == null)
		{
			return;
		}
		// Toggling clears an active prop and triggers an inactive one, then resets the whole
		// selection.
		if (activeArrangedCue != null)
		{
			_service.ClearProp(arrangedCue);
			PropsStateEvent.Publish(PropsState.Cleared);
		}
		else
		{
			_service.TriggerProp(arrangedCue);
			PropsStateEvent.Publish(PropsState.Triggered);
		}
		ActiveItem = null;
		SelectedItem = null;
		SelectedItems.Clear();
	}

	public int IndexOf(SlideCue item)
	{
		return Props.IndexOf(item);
	}

	public void DraggedFrom(IEnumerable<SlideCue> items)
	{
	}

	public void DroppedInto(IEnumerable<SlideCue> items, int index)
	{
	}

	public void MoveTo(IEnumerable<SlideCue> items, int index)
	{
		ImmutableObservableCollection<ArrangedCue> arrangedCues = Presentation.DefaultArrangement.ArrangedCues;
		// An index past the end falls back to the last cue. With 3 cues, index 1 gives cue 1 with
		// the flag true, and index 3 gives cue 2 with the flag false. An empty arrangement moves
		// nothing.
		ArrangedCue arrangedCue = arrangedCues.ElementAtOrDefault(index) ?? arrangedCues.LastOrDefault();
		if (arrangedCue != null)
		{
			bool setAfter = index < arrangedCues.Count;
			Presentation.MoveCuesTo(items.Select((SlideCue a) => a), arrangedCue.Source, setAfter, isCutCopyPaste: false, arrangedCue.Group);
		}
	}

	private void OnTransitionCommand(UIElement placementTarget)
	{
		// Opening sets IsOpen at once. The popup uses the per-prop handler, so a choice ends in
		// PropTransitioUpdated rather than changing the global props transition.
		SelectorPopup selectorPopup = new SelectorPopup
		{
			OutputController = OutputController,
			PlacementTarget = placementTarget,
			SelectedTransition = SelectedItem.SlideAction.Slide.SelectedTransition,
			TransitionHandler = _propTransitionHandler,
			IsGlobalAllowed = true,
			StaysOpen = false,
			IsOpen = true
		};
	}

	private void PropTransitioUpdated(TransitionParameters transitionParameters)
	{
		// Gives the chosen transition to the slide of every selected cue.
		SelectedItems.ForEach(delegate(SlideCue c)
		{
			c.SlideAction.Slide.SelectedTransition = transitionParameters;
		});
	}

	private void OnDropFilesCommand(DropMediaCommandParameters parameters)
	{
		// The provider resolves the dropped files and calls back once for each media item.
		_mediaProvider.GetMedia(parameters.Files, delegate(MediaBase m)
		{
			OnDropMedia(m, parameters);
		});
	}

	private void OnDropMediaCueCommand(DropMediaCommandParameters parameters)
	{
		parameters.MediaCues.ForEach(delegate(MediaCue c)
		{
			// Each media cue contributes a clone of its media, not its own media instance.
			OnDropMedia(c.MediaAction.Media.Clone(), parameters);
		});
	}

	private void OnDropMedia(MediaBase media, DropMediaCommandParameters parameters)
	{
		// A drop inside reuses the target prop. Otherwise a new cue is added next to the cue at
		// DropIndex, with a null anchor when DropIndex is out of range.
		SlideCue slideCue = (parameters.IsDropInside ? parameters.TargetProp : Presentation.AddCue((TemplateSlide)null, Presentation.DefaultArrangement.ArrangedCues.ElementAtOrDefault(parameters.DropIndex)?.Source, true));
		// New cues take the size of the first audience screen, or 1920x1080 when there is none; a
		// drop inside keeps the slide's current size.
		Vector2<double> size = (parameters.IsDropInside ? slideCue.SlideAction.Slide.Size : (_manager.OutputConfiguration.AudienceArrangementScreens.FirstOrDefault()?.TotalSize ?? new Vector2<double>(1920.0, 1080.0)));
		if (slideCue != null)
		{
			slideCue.SlideAction.Slide.ChangeSize(size);
			RectangleShape rectangleShape = new RectangleShape
			{
				Size = size
			};
			(slideCue.SlideAction.Slide as ProPresenter.DO.Slide.Custom.CustomSlide)?.AddElement(rectangleShape);
			// The fill is set after the shape is added; media that is not VisualMedia leaves the
			// fill's Media null.
			rectangleShape.Fill = new MediaFill
			{
				Media = media as VisualMedia
			};
			// A zero position together with the slide's own size makes the rectangle cover the
			// whole slide.
			rectangleShape.Position = Vector2<double>.Zero;
		}
	}
}
