/*
 * Edits the slides of one custom presentation and keeps the editor's slide list, group keys and
 * selection in step with the model. Setting Presentation unhooks the old presentation, then hooks
 * the new one: it subscribes to group and cue collection changes, builds one CueGroupKey per
 * group, fills Slides in group-then-cue order and rebuilds the slide-to-cue map. That map,
 * `_slideCueMap`, answers nearly every lookup from a slide to its cue, so each structural change
 * rebuilds it. Add, paste, delete, drag and text-break commands wrap the model change in one undo
 * commit, and that commit also restores the selection on undo and redo. Hidden group keys are left
 * out of `SelectableSlides`, which drives navigation, select-all and the choice of slide after a
 * delete.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
//using ProPresenter.DO.Himalaya;
using ProPresenter.DO.Media;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
//using ProPresenter.DO.Slide.Custom.Elements.Text.Characters;
using ProPresenter.DO.Themes;
using ProPresenter.UI;
using ProPresenter.UI.Commands;
//using ProPresenter.UI.Controls.CanvasElements;
//using ProPresenter.UI.Controls.Text;
//using ProPresenter.UI.Controls.Text.Commands;
//using ProPresenter.UI.Controls.Text.Commands.Documents;
//using ProPresenter.UI.Controls.Text.Commands.Paragraphs.Attributes;
//using ProPresenter.UI.Controls.Text.Commands.Runs.Attributes;
//using ProPresenter.UI.Controls.Text.Documents;
//using ProPresenter.UI.Controls.Text.Paragraphs;
//using ProPresenter.UI.Controls.Text.Runs;
using ProPresenter.UI.LiveVideo;
using ProPresenter.UI.SlideEditor;
//using ProPresenter.UI.SlideEditor.DocumentInspector;
//using ProPresenter.UI.SlideEditor.SlideInspector;
using ProPresenter.UI.Thumbnails;
using ProPresenter.UI.ViewModels;
using Pro.Common;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Common.Utility;
using Pro.Editor;
using Pro.ssAPI;
using Pro.UI;
using Pro.UI.Components;
//using Pro.UI.MessageBoxCustom;

namespace ProPresenter.ViewModels
{
	public class PresentationEditorVM : SlideEditorVM, IPresentationEditorVM
	{
		#region Fields

		/// <summary>
		/// Only SetupPresentation reads this cache. When a group was seen before, the cache returns
		/// its earlier key object, and that object keeps its own state, such as IsVisible. Groups
		/// added later through ArrangementGroups_CollectionChanged get fresh keys.
		/// </summary>
		private readonly Dictionary<CueGroup, CueGroupKey> _cueGroupKeyCache = new Dictionary<CueGroup, CueGroupKey>();
		private CustomPresentation _presentation;
		/// <summary>
		/// Rebuilt wholesale by InvalidateCueMap and null until a presentation is set. ToDictionary
		/// throws if two cues hold the same slide, or if a slide is not a CustomSlide, because that
		/// gives a null key. Cues_CollectionChanged walks this map by position and treats its order
		/// as the cue order.
		/// </summary>
		private Dictionary<CustomSlide, SlideCue> _slideCueMap;

		#endregion // Fields

		#region Properties

		public override CommandTargetType CommandTargetType => CommandTargetType.Slide;

		public Theme StageTheme => DataVault.Themes.StageTheme;

		public CustomPresentation Presentation
		{
			get { return _presentation; }
			set
			{
				// Teardown runs before setup so handlers tied to the old presentation are gone
				// before CueGroupKeys and Slides are refilled. Both inspectors then receive the
				// new presentation, or null, and the secondary-background bindings re-read their
				// values.
				SetValue(nameof(Presentation), ref _presentation, value, (o, n) =>
				{
					if (o != null)
					{
						TeardownPresentation(o);
					}

					if (n != null)
					{
						SetupPresentation(n);
					}

					DocumentInspectorVM.Presentation = n;
					SlideInspectorVM.Presentation = n;
					OnPropertyChanged(nameof(UseSecondaryBackground));
					OnPropertyChanged(nameof(SecondaryBackgroundColor));
					OnPropertyChanged(nameof(SecondaryBackground));
				}, null);
			}
		}

		public BitmapSource BackgroundImage
		{
			get
			{
				// The live video preview wins over a still preview. The property returns null when
				// the selected slide has no cue, or when its cue has neither a live video nor an
				// IDrawMedia media.
				var cue = GetCueFromSlide(SelectedSlide);
				var mediaActions = cue?.Actions.OfType<MediaAction>() ?? Enumerable.Empty<MediaAction>();
				
				// If a media action has a Live Video then return its Live Video image.
				var liveVideoImage = TryGetLiveVideoImage();
				if (liveVideoImage == null)
				{
					var mediaAction = mediaActions.Select(a => a.Media).FirstOrDefaultOf<IDrawMedia>();
					if (mediaAction == null)
					{
						return null;
					}
					
					liveVideoImage = mediaAction.Drawing.PreviewImage;
				}
				
				return liveVideoImage;

				// This local function reuses the captured mediaActions and renders the first live
				// video input at the slide's size. With no selected slide the cue is null and
				// mediaActions is empty, so it returns null before SelectedSlide.Size is read.
				BitmapSource TryGetLiveVideoImage()
				{
					var liveVideoMedia = mediaActions.FirstOrDefault(k => k.LiveVideo != null)?.LiveVideo;
					var liveVideoInput = liveVideoMedia?.LiveVideo?.Input;
					if (liveVideoInput == null)
					{
						return null;
					}

					var interpolator = new VideoInputPreview {VideoInput = liveVideoInput};
					return ImageHelper.RenderVisual(interpolator, SelectedSlide.Size, true);
				}
			}
		}

		public ScaleBehavior BackgroundImageScale
		{
			get
			{
				var cue = GetCueFromSlide(SelectedSlide);
				var firstMediaAction = cue?.Actions.OfType<MediaAction>().Select(a => a.Media).OfType<IDrawMedia>().FirstOrDefault();
				// Uses the same first-drawable-media lookup as BackgroundImage and falls back to
				// the enum's default value when there is none.
				return firstMediaAction?.Drawing.ScaleBehavior ?? default(ScaleBehavior);
			}
		}

		protected override Color PrimaryBackgroundColor => SelectedSlide?.BackgroundColor ?? base.PrimaryBackgroundColor;

		protected override Color SecondaryBackgroundColor => Presentation?.BackgroundColor ?? base.SecondaryBackgroundColor;

		public override string SelectedItemName
		{
			get
			{
				// Returns an empty string when nothing is selected or the selected slide has no
				// entry in the map.
				if (SelectedSlide != null && _slideCueMap.TryGetValue(SelectedSlide, out var cue))
				{
					return cue.Name;
				}

				return string.Empty;
			}
			set
			{
				if (SelectedSlide != null)
				{
					// The name is stored on the slide's cue. The indexer throws
					// KeyNotFoundException if the selected slide is missing from the map.
					_slideCueMap[SelectedSlide].Name = value;
					OnPropertyChanged(nameof(SelectedItemName));
				}
			}
		}

		public override bool UsePrimaryBackground
		{
			get { return SelectedSlide?.UseBackgroundColor ?? false; }
			set
			{
				if (SelectedSlide != null)
				{
					SelectedSlide.UseBackgroundColor = value;
				}
			}
		}

		public override bool UseSecondaryBackground
		{
			get { return Presentation?.UseBackgroundColor ?? false; }
			set
			{
				if (Presentation != null)
				{
					Presentation.UseBackgroundColor = value;
				}
			}
		}

		/// <summary>
		/// Each get builds a new command. Duplicate and delete need only a non-empty selection,
		/// while copy and cut are also turned off for template presentations.
		/// </summary>
		public override ICommand DuplicateCommand => new RelayCommand(OnDuplicateCommand, () => SelectedSlides.Any());

		public override ICommand CopyCommand => new RelayCommand(OnCopyCommand, () => SelectedSlides.Any() && Presentation.PresentationType != PresentationType.Template);

		public override ICommand CutCommand => new RelayCommand(OnCutCommand, () => SelectedSlides.Any() && Presentation.PresentationType != PresentationType.Template);

		public override ICommand DeleteCommand => new RelayCommand(OnDeleteCommand, () => SelectedSlides.Any());

		public override ICommand PasteCommand => new RelayCommand(OnPasteCommand, CanPasteSlides);

		/// <summary>
		/// Adding needs a presentation that reports itself available. The template argument is not
		/// checked and may be null.
		/// </summary>
		public override ICommand<TemplateSlide> AddCommand => new RelayCommand<TemplateSlide>(OnAddCommand, t => Presentation != null && Presentation.IsAvailable);

		public ObservableCollection<CueGroupKey> CueGroupKeys { get; } = new ObservableCollection<CueGroupKey>();

		/// <summary>
		/// Visible groups in CueGroupKeys order, each expanded to its cues' slides. It is
		/// recomputed on every enumeration, so it always reflects current visibility.
		/// </summary>
		private IEnumerable<CustomSlide> SelectableSlides => CueGroupKeys.Where(k => k.IsVisible).SelectMany(k => GetSlidesFromKey(k));

		/// <summary>
		/// For example, with selectable slides [A, B, C] and C selected, "next" is disabled and
		/// "previous" stays enabled.
		/// </summary>
		public override ICommand MoveNextSlideCommand => new RelayCommand(OnMoveNextSlideCommand, () => SelectableSlides.Any() && SelectableSlides.LastOrDefault() != SelectedSlide);
		public override ICommand MovePreviousSlideCommand => new RelayCommand(OnMovePreviousSlideCommand, () => SelectableSlides.Any() && SelectableSlides.FirstOrDefault() != SelectedSlide);

		public ICommand<ScreenArrangementBase> ShowStageLayoutToTargetScreenCommand =>
			new RelayCommand<ScreenArrangementBase>(OnShowStageLayoutToTargetScreenCommand, s => SelectedSlide != null);

		public override ICommand BreakTextToNewSlideCommand => new RelayCommand(OnBreakTextToNewSlideCommand, () => EditMode == EditMode.Select);
		public override ICommand BreakTextToNextSlideCommand => new RelayCommand(OnBreakTextToNextSlideCommand, () => EditMode == EditMode.Select);

		/// <summary>
		/// SelectTemplateCommand below is this same command, so picking a template applies it to
		/// every selected slide.
		/// </summary>
		public ICommand<TemplateSlide> ApplyTemplateToSelectedSlidesCommand => new RelayCommand<TemplateSlide>(OnApplyTemplateToSelectedSlidesCommand, t => EditMode == EditMode.Select && SelectedSlides.Any() && t != null);

		public override ICommand<TemplateSlide> SelectTemplateCommand => ApplyTemplateToSelectedSlidesCommand;

		#endregion // Properties

		#region Constructors

		public PresentationEditorVM(IEditorService service)
			: base(service)
		{
			// Each LinkProperties call pairs a model property name with the view-model properties
			// that depend on it. SetupPresentation routes the presentation's PropertyChanged to
			// RaiseLinkedValues.
			DocumentInspectorVM = new DocumentInspectorVM(service.OutputController);

			// Keeps every key's PropertyChanged hooked to CueGroupKeyUpdated as keys enter and
			// leave the collection.
			CueGroupKeys.CollectionChanged += OnCueGroupKeysChanged;

			LinkProperties(nameof(SlideBase.UseBackgroundColor), new[] {nameof(UsePrimaryBackground), nameof(Background)});
			LinkProperties(nameof(SlideBase.BackgroundColor), new[] {nameof(PrimaryBackgroundColor), nameof(Background)});

			LinkProperties(nameof(PresentationBase.UseBackgroundColor), new[] {nameof(UseSecondaryBackground), nameof(SecondaryBackground)});
			LinkProperties(nameof(PresentationBase.BackgroundColor), new[] {nameof(SecondaryBackgroundColor), nameof(SecondaryBackground)});
		}
		#endregion // Constructors

		#region Event Handlers

		/// <summary>
		/// Only the selected slide's VisualInvalidated event is hooked, so redraws of other slides
		/// do not refresh the background image. Depending on EditMode, the new slide's cue is
		/// handed to the stage layout or props inspector. The background, image and name bindings
		/// are then re-read.
		/// </summary>
		protected override void OnSelectedSlideChanged(CustomSlide oldValue, CustomSlide newValue)
		{
			// Refresh slide bindings.
			if (oldValue != null)
			{
				oldValue.VisualInvalidated -= SlideInvalidated;
			}
			if (newValue != null)
			{
				newValue.VisualInvalidated += SlideInvalidated;
				var cue = GetCueFromSlide(newValue);
				if (cue != null)
				{
					switch (EditMode)
					{
						case EditMode.StageLayout:
							StageLayoutInspectorVM.SlideCue = cue;
							break;
						case EditMode.Prop:
							PropsInspectorVM.PropSlide = cue;
							break;
					}
				}
			}
			
			OnPropertyChanged(nameof(UsePrimaryBackground));
			OnPropertyChanged(nameof(PrimaryBackgroundColor));
			OnPropertyChanged(nameof(Background));
			OnPropertyChanged(nameof(BackgroundImage));
			OnPropertyChanged(nameof(BackgroundImageScale));
			OnPropertyChanged(nameof(SelectedItemName));
		}

		private void SlideInvalidated()
		{
			OnPropertyChanged(nameof(BackgroundImage));
			OnPropertyChanged(nameof(BackgroundImageScale));
		}
		
		protected override void OnTriggerSelectedSlideCommand()
		{
			// Finds the cue in the default arrangement whose source slide is the selected slide
			// and passes null to TriggerSlide when none matches.
			TriggerSlide(_presentation.DefaultArrangement.ArrangedCues.FirstOrDefault(a => a.Source.SlideAction.Slide == SelectedSlide));
		}

		/// <summary>
		/// Removes every subscription that SetupPresentation added.
		/// </summary>
		private void TeardownPresentation(CustomPresentation presentation)
		{
			presentation.PropertyChanged -= RaiseLinkedValues;
			presentation.ArrangementGroups.CollectionChanged -= ArrangementGroups_CollectionChanged;
			presentation.ArrangementGroups.ForEach(g =>
			{
				g.Cues.CollectionChanged -= Cues_CollectionChanged;
				g.PropertyChanged -= CueGroup_PropertyChanged;
			});
			// Key handlers are removed explicitly because Clear raises a Reset event with no
			// OldItems, so OnCueGroupKeysChanged would not unhook them.
			CueGroupKeys.ForEach(k => k.PropertyChanged -= CueGroupKeyUpdated);

			CueGroupKeys.Clear();
			Slides.Clear();
		}

		private void SetupPresentation(CustomPresentation presentation)
		{
			// A presentation with no groups gets one cue, added with a null template, before
			// anything is hooked, so the editor always starts with at least one slide.
			GenerateDefaultSlideCue(presentation);

			presentation.PropertyChanged += RaiseLinkedValues;
			presentation.ArrangementGroups.CollectionChanged += ArrangementGroups_CollectionChanged;
			presentation.ArrangementGroups.ForEach(g =>
			{
				g.Cues.CollectionChanged += Cues_CollectionChanged;
				g.PropertyChanged += CueGroup_PropertyChanged;
			});

			var groups = presentation.ArrangementGroups;
			var cues = groups.SelectMany(g => g.Cues);

			foreach (var group in groups)
			{
				if (!_cueGroupKeyCache.TryGetValue(group, out var groupKey))
				{
					groupKey = new CueGroupKey(group);
					_cueGroupKeyCache.Add(group, groupKey);
				}

				CueGroupKeys.Add(groupKey);
			}

			// Slides follow group order, then cue order within each group, which is the same order
			// the map is built in.
			Slides.AddRange(cues.Select(c => c.SlideAction.Slide as CustomSlide), true);

			// The map is rebuilt last so lookups agree with the Slides just added.
			InvalidateCueMap();
		}

		private static void GenerateDefaultSlideCue(CustomPresentation presentation)
		{
			if (presentation != null)
			{
				if (presentation.ArrangementGroups.Empty())
				{
					presentation.AddCue(null);
				}
			}
		}

		private void CueGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only Label changes rebuild the map; other group property changes are ignored here.
			if (e.PropertyName == nameof(CueGroup.Label))
			{
				InvalidateCueMap();
			}
		}

		/// <summary>
		/// For removed groups, this unhooks their cues, drops their key and removes their slides.
		/// For added groups, it hooks their cues, inserts a new key at NewStartingIndex and appends
		/// their slides.
		/// </summary>
		private void ArrangementGroups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// old
			e.OldItems?.Cast<CueGroup>().ForEach(g =>
			{
				g.Cues.CollectionChanged -= Cues_CollectionChanged;
				CueGroupKeys.RemoveIf(k => k.CueGroup == g);
				g.Cues.Select(c => c.SlideAction.Slide as CustomSlide).ToList().ForEach(s => Slides.Remove(s));
			});

			// new
			e.NewItems?.Cast<CueGroup>().ForEach(g =>
			{
				g.Cues.CollectionChanged += Cues_CollectionChanged;
				CueGroupKeys.Insert(e.NewStartingIndex, new CueGroupKey(g));
				Slides.AddRange(g.Cues.Select(c => c.SlideAction.Slide as CustomSlide), true);
			});

			InvalidateCueMap();
		}

		private void Cues_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// The map is rebuilt first because the loop below reads the new cue order from it.
			InvalidateCueMap();

			// old
			e.OldItems?.Cast<SlideCue>().ForEach(c =>
			{
				Slides.Remove(c.SlideAction.Slide as CustomSlide);
			});

			// both old and new
			for (var i = 0; i < _slideCueMap.Count; i++)
			{
				var slide = _slideCueMap.ElementAt(i).Key;
				if (Slides.ElementAtOrDefault(i) != slide)
				{
					if (i < Slides.Count)
					{
						Slides[i] = slide;
					}
					else
					{
						InsertSlide(slide, i);
					}
				}
			}

			OnPropertyChanged(nameof(Slides));
		}

		private void OnDuplicateCommand()
		{
			// Pastes what was just copied, at the last selected slide.
			OnCopyCommand();
			OnPasteCommand();
		}

		private void OnCopyCommand()
		{
			// Orders the copied cues by their position across all groups, so the clipboard keeps
			// presentation order whatever order the slides were selected in.
			var slideCues = Presentation.ArrangementGroups.SelectMany(g => g.Cues).ToArray();
			var data = PresentationHelper.GetSlidesData(SelectedSlides.Select(GetCueFromSlide).OrderBy(c => slideCues.IndexOf(c)));
			ClipboardManagerHelper.CopyFromCollection(data);
		}
		
		private void OnCutCommand()
		{
			OnCopyCommand();
			OnDeleteCommand();
		}

		private bool CanPasteSlides()
		{
			// Pasting is allowed when the clipboard's SlidesCopyData passes the paste check,
			// judged on the elements of its slides.
			return PasteStrategy.CanPasteSlides<SlidesCopyData>(d => d.Slides.SelectMany(s => (s.SlideAction.Slide as CustomSlide).Elements));
		}

		private void OnPasteCommand()
		{
			// The index is the position of the last ordered selected slide's cue in the flattened
			// cue list, or 0 when nothing is selected. For example, with cues [c0, c1, c2] and c1
			// last selected, the index is 1.
			int pasteIndex = OrderedSelectedSlides.Any() ? Presentation.ArrangementGroups.SelectMany(g => g.Cues).ToArray().IndexOf(GetCueFromSlide(OrderedSelectedSlides.Last())) : 0;

			var orignalSelectedSlides = SelectedSlides.ToArray();
			
			// Same commit pattern as the other edits. The first Commit's undo reselects the
			// original slides, and its redo does nothing. The model change runs between
			// StartIgnoringSelection and StopIgnoringSelection. The second Commit's redo reselects
			// the result, and its undo does nothing.
			Presentation.UndoStack.BeginCommit(UndoActionTypes.Paste.ToAction());
			{
				StartIgnoringSelection();
				Presentation.UndoStack.Commit(() => AllowSelectionForBlock(() => SelectSlides(orignalSelectedSlides)), () => { });

				var pastedItems = PasteStrategy
					.PasteSlides<PresentationBase, SlidesCopyData>(Presentation, pasteIndex)
					.SelectMany(s => s.Slides)
					.Select(c => c.SlideAction.Slide as CustomSlide)
					.ToArray();

				StopIgnoringSelection();
				SelectSlides(pastedItems);

				Presentation.UndoStack.Commit(() => { }, () => AllowSelectionForBlock(() => SelectSlides(pastedItems)));
			}
			Presentation.UndoStack.EndCommit(StartIgnoringSelection, StopIgnoringSelection);
		}

		private void OnAddCommand(TemplateSlide template)
		{
			// Null when nothing is selected. The new cue is placed relative to this slide's cue,
			// which is also null in that case.
			var lastSelectedSlide = OrderedSelectedSlides.LastOrDefault();
			
			Presentation.UndoStack.BeginCommit(UndoActionTypes.Add.ToAction());
			{
				StartIgnoringSelection();
				Presentation.UndoStack.Commit(() => AllowSelectionForBlock(() => SelectSlide(lastSelectedSlide)), () => { });

				var newSlide = Presentation.AddCue(template, GetCueFromSlide(lastSelectedSlide)).SlideAction.Slide as CustomSlide;
				
				StopIgnoringSelection();
				SelectSlide(newSlide);
				Presentation.UndoStack.Commit(() => { }, () => AllowSelectionForBlock(() => SelectSlide(newSlide)));
			}
			Presentation.UndoStack.EndCommit(StartIgnoringSelection, StopIgnoringSelection);
		}

		private void OnDeleteCommand()
		{
			// Determine the next selected slide
			var cues = SelectedSlides.Select(GetCueFromSlide).ToArray();
			var originalSelectedSlides = SelectedSlides.ToArray();
			// The first search takes the slide before the first selected one. Only if there is
			// none does it take the slide after the last selected one. First() relies on
			// DeleteCommand requiring a selection.
			var selectedSlide = OrderedSelectedSlides.First();
			var reverseIteration = false;
			var nextSelectedSlide = GetSlideAtOffset(SelectableSlides, selectedSlide, false);
			if (nextSelectedSlide == null)
			{
				reverseIteration = true;
				selectedSlide = OrderedSelectedSlides.Last();
				nextSelectedSlide = GetSlideAtOffset(SelectableSlides, selectedSlide, true);
			}

			Presentation.UndoStack.BeginCommit(UndoActionTypes.Delete.ToAction());
			{
				// Ensure selected slide is in the same or visible group
				if (!SlidesInSameGroup(selectedSlide, nextSelectedSlide) && nextSelectedSlide != null)
				{
					var groupKey = CueGroupKeys.FirstOrDefault(c => GetSlidesFromKey(c).Contains(selectedSlide));
					nextSelectedSlide = GetSlidesFromKey(groupKey).FirstOrDefault(c => !SelectedSlides.Contains(c));
					if (nextSelectedSlide == null)
					{
						var groupKeyIndex = CueGroupKeys.IndexOf(groupKey);
						// ElementAtOrDefault(-1) returns null for the first group, which switches
						// the search to the following group.
						groupKey = CueGroupKeys.ElementAtOrDefault(groupKeyIndex - 1);
						if (groupKey == null)
						{
							reverseIteration = true;
							groupKey = CueGroupKeys.ElementAtOrDefault(groupKeyIndex + 1);
						}

						var oldIsVisible = groupKey.IsVisible;
						// Recorded so that undo restores the group's earlier visibility before the
						// deleted cues come back.
						Presentation.UndoStack.Commit(() => groupKey.IsVisible = oldIsVisible, () => groupKey.IsVisible = true);

						groupKey.IsVisible = true;

						// Get first or last slide depending on direction
						nextSelectedSlide = (reverseIteration ? groupKey.CueGroup.Cues.First() : groupKey.CueGroup.Cues.Last()).SlideAction.Slide as CustomSlide;
					}
				}

				StartIgnoringSelection();
				Presentation.UndoStack.Commit(() => AllowSelectionForBlock(() => SelectSlides(originalSelectedSlides)), () => { });

				// Removing the cues raises the collection handlers, which update Slides and the
				// map.
				Presentation.RemoveCues(cues);
				
				Presentation.UndoStack.Commit(() => { }, () => AllowSelectionForBlock(() => SelectSlide(nextSelectedSlide ?? Slides.FirstOrDefault())));
				StopIgnoringSelection();
				// Falls back to the first remaining slide when no neighbour was found.
				SelectSlide(nextSelectedSlide ?? Slides.FirstOrDefault()); // Automatically selects nearest offset slide		
			}
			Presentation.UndoStack.EndCommit(StartIgnoringSelection, StopIgnoringSelection);
		}

		private bool SlidesInSameGroup(CustomSlide a, CustomSlide b)
		{
			var aGroup = CueGroupKeys.FirstOrDefault(c => GetSlidesFromKey(c).Contains(a))?.CueGroup;
			var bGroup = CueGroupKeys.FirstOrDefault(c => GetSlidesFromKey(c).Contains(b))?.CueGroup;
			// False when either slide is null or belongs to no group key.
			return aGroup != null && bGroup != null && aGroup == bGroup;
		}

		private void InvalidateCueMap()
		{
			// Null when no presentation is set; GetCueFromSlide handles that case.
			_slideCueMap = _presentation?.ArrangementGroups.SelectMany(g => g.Cues).ToDictionary(k => k.SlideAction.Slide as CustomSlide, v => v);
		}

		private void OnCueGroupKeysChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			e.OldItems?.Cast<CueGroupKey>().ForEach(k => { k.PropertyChanged -= CueGroupKeyUpdated; });
			e.NewItems?.Cast<CueGroupKey>().ForEach(k => { k.PropertyChanged += CueGroupKeyUpdated; });
		}

		private SlideCue GetCueFromSlide(CustomSlide slide)
		{
			if (_slideCueMap != null && slide != null && _slideCueMap.TryGetValue(slide, out var cue))
			{
				return cue;
			}

			return null;
		}

		private IEnumerable<CustomSlide> GetSlidesFromKey(CueGroupKey key)
		{
			return key.CueGroup.Cues.Select(c => c.SlideAction.Slide).OfType<CustomSlide>();
		}

		private void CueGroupKeyUpdated(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(CueGroupKey.IsVisible))
			{
				OnCueGroupVisiblityChanged((CueGroupKey)sender);
			}
		}

		/// <summary>
		/// Hiding a group deselects its selected slides. If the whole selection lay in that group
		/// and another group is still visible, the first slide of the first visible group is
		/// selected first. If no group is visible, the current SelectedSlide stays selected, so the
		/// selection never becomes empty.
		/// </summary>
		private void OnCueGroupVisiblityChanged(CueGroupKey key)
		{
			if (!key.IsVisible)
			{
				var selectedSlides = GetSlidesFromKey(key).Where(s => SelectedSlides.Contains(s)).ToList();
				if (SelectedSlides.Count == selectedSlides.Count)
				{
					if (!CueGroupKeys.Any(k => k.IsVisible))
					{
						// Don't remove last slide
						selectedSlides.Remove(SelectedSlide);
					}
					else
					{
						// Select first slide of first visible group
						var firstVisibleGroup = CueGroupKeys.Where(k => k.IsVisible).FirstOrDefault();
						var slide = GetSlidesFromKey(firstVisibleGroup).FirstOrDefault();
						SelectSlide(slide);
					}
				}

				DeselectSlides(selectedSlides);
			}
		}
		
		protected override void OnSelectSlideCommand(CustomSlide slide)
		{
			// Passes the visible slides as the range for selecting the given slide.
			SelectSlides(SelectableSlides, slide);
		}
		
		protected override void OnSelectAllSlidesCommand()
		{
			// Adds only visible slides that are not already selected.
			SelectSlides(SelectableSlides.Where(s => !SelectedSlides.Contains(s)));
		}

		protected override void OnDragSlidesCommand(DragDropCommandParameters<CustomSlide, PresentationBase> e)
		{
			var target = GetCueFromSlide(e.TargetItem);
			var slides = e.Items;
			// The group that holds the target cue is passed as the move's destination group. It is
			// null when the target slide has no cue.
			var order = Presentation.ArrangementGroups.FirstOrDefault(g => g.Cues.Contains(target));

			var orignalSelectedSlides = SelectedSlides.ToArray();
			
			Presentation.UndoStack.BeginCommit(UndoActionTypes.MoveSlide.ToAction());
			{
				StartIgnoringSelection();
				Presentation.UndoStack.Commit(() => AllowSelectionForBlock(() => SelectSlides(orignalSelectedSlides)), () => { });
				
				// DroppedBefore decides which side of the target the cues land on, and Copy moves
				// copies instead of the cues themselves.
				Presentation.MoveCuesTo(slides.Select(GetCueFromSlide), target, e.DroppedBefore, false, order, e.Copy);
				
				StopIgnoringSelection();
				SelectSlides(slides);

				Presentation.UndoStack.Commit(() => { }, () => AllowSelectionForBlock(() => SelectSlides(slides)));
			}
			Presentation.UndoStack.EndCommit(StartIgnoringSelection, StopIgnoringSelection);
		}

		private void OnMoveNextSlideCommand()
		{
			ShiftSelectedSlide(true);
		}

		private void OnMovePreviousSlideCommand()
		{
			ShiftSelectedSlide(false);
		}

		private void OnShowStageLayoutToTargetScreenCommand(ScreenArrangementBase screen)
		{
			Service.AssignStageScreen(screen, GetCueFromSlide(SelectedSlide));
		}

		private void ShiftSelectedSlide(bool isForward)
		{
			// Check if modifier key is down for groupped selection shifting
			var modKeys = Keyboard.Modifiers;
			IEnumerable<CustomSlide> selection;
			// Shift alone grows or shrinks the selection through SelectionHelper. Any other
			// modifier state moves to the single slide after the last selected slide, or before
			// the first one.
			if (modKeys == ModifierKeys.Shift)
			{
				// Grow selection or shrink selection
				selection = SelectionHelper<CustomSlide>.FindSelectedItems(SelectableSlides, SelectedSlides, isForward, modKeys).ToArray();
			}
			else
			{
				var compareSlide = isForward ? OrderedSelectedSlides.LastOrDefault() : OrderedSelectedSlides.FirstOrDefault();
				var nextSlide = GetSlideAtOffset(SelectableSlides, compareSlide, isForward);
				selection = nextSlide.ToEnumerable();
			}

			// Leaves the selection unchanged when no slide is found in that direction.
			if (selection != null && selection.Any())
			{
				SelectSlides(selection);
			}
		}
		
		private void OnBreakTextToNewSlideCommand()
		{
			BreakText(true);
		}
		
		private void OnBreakTextToNextSlideCommand()
		{
			BreakText(false);
		}

		/// <summary>
		/// Needs a selected slide with a cue and a path in text edit mode. The split happens at the
		/// caret, or at 0 when the path has no edit textbox. breakToNewSlide picks a new slide over
		/// the next slide.
		/// </summary>
		private void BreakText(bool breakToNewSlide)
		{
			// Get first editing textblock if any
			var textPath = SelectedCanvasElements.OfType<ClosedBezierPath>().FirstOrDefault(p => p.IsEditModeActive);
			var slide = GetCueFromSlide(SelectedSlide);
			var originalSelectedSlides = SelectedSlides.ToArray();
			
			if (slide != null && textPath != null)
			{
				Presentation.UndoStack.BeginCommit(UndoActionTypes.BreakTextToNew.ToAction());
				{
					StartIgnoringSelection();
					Presentation.UndoStack.Commit(() => AllowSelectionForBlock(() => SelectSlides(originalSelectedSlides)), () => { });
				
					var newSlide = Presentation.BreakSlideDocument(slide, textPath.EditTextbox?.CaretIndex ?? 0, textPath, breakToNewSlide).SlideAction.Slide as CustomSlide;
					
					Presentation.UndoStack.Commit(() => { }, () => AllowSelectionForBlock(() => SelectSlide(newSlide)));
					
					StopIgnoringSelection();
					SelectSlide(newSlide);
				}
				Presentation.UndoStack.EndCommit(StartIgnoringSelection, StopIgnoringSelection);
			}
		}

		private void OnApplyTemplateToSelectedSlidesCommand(TemplateSlide selectedTemplate)
		{
			// Unlike the other edits, this call has no undo commit or selection handling around
			// it.
			Presentation.ApplyTemplateToSlides(selectedTemplate, SelectedSlides);
		}
		#endregion // Event Handlers

		#region Methods

		protected override CustomSlide GetSlide(int slideIndex)
		{
			// Indexes the flattened key order, hidden groups included, and returns null when
			// slideIndex is out of range.
			return CueGroupKeys.SelectMany(c => c.CueGroup.Cues).Select(c => c.SlideAction.Slide).OfType<CustomSlide>().ElementAtOrDefault(slideIndex);
		}


		#endregion // Methods
	}
}
