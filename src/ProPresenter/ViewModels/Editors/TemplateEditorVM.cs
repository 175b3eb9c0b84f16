/*
 * This view model edits the template slides of one theme. Setting Theme rebuilds Slides and
 * SlideContainers from the theme's templates. It also subscribes to the theme's CollectionChanged,
 * so later inserts and removals keep both lists in step. Add, paste, delete and drag-drop each
 * change the theme inside one BeginCommit/EndCommit block on the theme's undo stack, with
 * selection-restoring steps recorded before and after the change. A CustomSlide is mapped back to
 * its TemplateSlide by reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Media;
using Pro.Common.Collections;
using Pro.Common.Components.Reversibility;
using Pro.Common.Utility;
using Pro.Localization;
using Pro.UI;
using Pro.UI.Components;
using Pro.UI.DialogService;
using ProPresenter.DO;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.DO.Themes;
using ProPresenter.UI;
using ProPresenter.UI.Commands;
using ProPresenter.UI.SlideEditor;
using ProPresenter.UI.Thumbnails;
using ICommand = System.Windows.Input.ICommand;

namespace ProPresenter.ViewModels {
	public class TemplateEditorVM : SlideEditorVM, UI.ViewModels.ITemplateEditorVM {
		private Theme _theme;

		public override CommandTargetType CommandTargetType => CommandTargetType.TemplateEditor;

		public ThemeCollection Themes { get; }

		public Theme Theme {
			get => _theme;
			// The callback gets the old and new theme. Both lists are cleared first so nothing
			// from the previous theme remains, and the handler moves to the new theme so only its
			// changes reach Theme_CollectionChanged. A null theme leaves both lists empty and
			// raises no StackChanged.
			set => SetValue("Theme", ref _theme, value, (o, n) => {
				Slides.Clear();
				SlideContainers.Clear();

				if (o != null) { o.CollectionChanged -= Theme_CollectionChanged; }

				if (n != null) {
					n.CollectionChanged += Theme_CollectionChanged;

					foreach (TemplateSlide template in n) {
						Slides.Add(template.Slide);
						SlideContainers.Add(new TemplateSlideContainer(template));
					}

					// Selects the first template's slide, or null when the theme has no templates.
					SelectSlide(Slides.FirstOrDefault());

					StackChanged?.Invoke(n.UndoStack);
				}

				OnPropertyChanged("SelectedItemName");
			});
		}

		public override string SelectedItemName {
			get => Theme?.Name ?? string.Empty;
			// Renames the theme; with no theme assigned the value is dropped and no notification
			// is raised.
			set {
				if (Theme != null) {
					Theme.Name = value;

					OnPropertyChanged("SelectedItemName");
				}
			}
		}

		protected override Color PrimaryBackgroundColor => SelectedSlide?.BackgroundColor ?? base.PrimaryBackgroundColor;

		/// <summary>
		/// Reads and writes the selected slide's own flag; with nothing selected it reads false and
		/// writes are ignored.
		/// </summary>
		public override bool UsePrimaryBackground {
			get => SelectedSlide?.UseBackgroundColor ?? false;
			set {
				if (SelectedSlide != null) { SelectedSlide.UseBackgroundColor = value; }
			}
		}

		/// <summary>
		/// Templates have no secondary background, so this always reads false and discards writes.
		/// </summary>
		public override bool UseSecondaryBackground {
			get => false;
			set { }
		}

		protected override string MediaRoot {
			get {
				// Template mode resolves media against the theme's asset path, so Theme must be
				// set there; any mode other than these two throws.
				switch (EditMode) {
					case EditMode.TemplateEditor:
						return Theme.GetAssetPath();
					case EditMode.TextureEditor:
						return base.MediaRoot;
					default:
						throw new NotSupportedException();
				}
			}
		}

		/// <summary>
		/// Each read builds a new RelayCommand, and its can-execute predicate needs a theme and at
		/// least one selected slide.
		/// </summary>
		public override ICommand DuplicateCommand => new RelayCommand(OnDuplicateCommand, () => Theme != null && SelectedSlides.Any());

		public override ICommand<TemplateSlide> AddCommand =>
			new RelayCommand<TemplateSlide>(OnAddCommand, t => Theme != null && EditMode != EditMode.TextureEditor);

		public override ICommand DeleteCommand => new RelayCommand(OnDeleteCommand, IsRemovable);

		public override ICommand CopyCommand => new RelayCommand(OnCopyCommand, () => Theme != null && SelectedSlides.Any());

		public override ICommand CutCommand => new RelayCommand(OnCutCommand, () => Theme != null && SelectedSlides.Any());

		public override ICommand PasteCommand => new RelayCommand(OnPasteCommand, CanPasteSlides);

		public ObservableCollection<SlideContainerBase> SlideContainers { get; } = new ObservableCollection<SlideContainerBase>();

		public TemplateEditorVM(IEditorService service) : base(service) {
			Themes = DataVault.Themes;

			// Links the slide's UseBackgroundColor and BackgroundColor names to the view model
			// properties that depend on them.
			LinkProperties("UseBackgroundColor", new[] { nameof(UsePrimaryBackground), "Background" });
			LinkProperties("BackgroundColor", new[] { nameof(PrimaryBackgroundColor), "Background" });
		}

		public event Action<UndoStack> StackChanged;



		protected override void OnDragSlidesCommand(DragDropCommandParameters<CustomSlide, PresentationBase> e) {
			// Dragged slides are sorted into current list order so they keep their relative order
			// at the destination.
			CustomSlide[] slides = e.Items.OrderBy(s => Slides.IndexOf(s)).ToArray();
			// Dropping after the target at index 3 gives destination 4; dropping before it gives
			// 3.
			int destinationIndex = Slides.IndexOf(e.TargetItem) + (e.DroppedBefore ? 0 : 1);
			CustomSlide[] originalSelectedSlides = SelectedSlides.ToArray();
			IEnumerable<TemplateSlide> tempSlides = GetTemplatesFromSlides(slides);

			Theme.UndoStack.BeginCommit(SlideTemplateListActions.DragDropped.ToAction());
			StartIgnoringSelection();

			// The first commit's first delegate restores the pre-drag selection. The later
			// commit's second delegate reselects the result. Together they bracket the list change
			// inside the same undo block.
			Theme.UndoStack.Commit(
				() => {
					AllowSelectionForBlock(() => SelectSlides(originalSelectedSlides));
				},
				() => { });

			// A copy drag clones the templates and inserts the clones, so the clones' slides
			// become the new selection instead of the originals.
			if (e.Copy) {
				tempSlides = tempSlides.CloneItems();
				Theme.PasteInto(tempSlides, destinationIndex);
				slides = tempSlides.Select(t => t.Slide).ToArray();
			} else {
				Theme.MoveTo(tempSlides, destinationIndex);
			}

			// Ignoring stops before selecting so the new selection takes effect.
			StopIgnoringSelection();
			SelectSlides(slides);

			Theme.UndoStack.Commit(
				() => { },
				() => { AllowSelectionForBlock(() => SelectSlides(slides)); });
			Theme.UndoStack.EndCommit(StartIgnoringSelection, StopIgnoringSelection);
		}

		protected override void OnSelectedSlideChanged(CustomSlide oldValue, CustomSlide newValue) {
			// The inspector gets the matching template, or null when the slide belongs to no
			// template.
			TemplateSlideInspectorVM.SelectedTemplate = GetTemplateFromSlide(newValue);

			OnPropertyChanged("UsePrimaryBackground");
			OnPropertyChanged(nameof(Background));
			OnPropertyChanged(nameof(Slides));
			OnPropertyChanged(nameof(SelectedItemName));
		}

		protected override void OnDeleteElementsCommand(IEnumerable<SlideElementBase> elements) {
			// In the texture editor a delete is refused if no closed Bezier path linked to CCLI
			// text would be left. This also refuses it when no such path existed before.
			if (EditMode == EditMode.TextureEditor && !SelectedSlide.Elements
					.Except(elements)
					.OfType<ClosedBezierPath>()
					.Any(e => e.TextLink.LinkedObject?.LinkedTextType == LinkedTextType.CCLI)) {

				MessageDialogService.ShowDialog(string.Empty,
					LocalizedStrings.Get("EDITOR_CCLI_INSPECTOR_DELETE_DENIED_ALERT_message") + "\n\n" +
					LocalizedStrings.Get("EDITOR_CCLI_INSPECTOR_DELETE_DENIED_ALERT_info"), DefaultButtons.OK, DefaultButtons.OK);

				return;
			}

			base.OnDeleteElementsCommand(elements);
		}

		private void Theme_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			// New items are inserted at consecutive indexes from NewStartingIndex, so two
			// templates added at 2 land at 2 and 3. Removals run first, by slide reference, in
			// both lists.
			int insertIndex = e.NewStartingIndex;

			e.OldItems?.Cast<TemplateSlide>().ForEach(
				t => {
					Slides.Remove(t.Slide);
					SlideContainers.RemoveIf(c => ReferenceEquals(c.Slide, t.Slide));
				});

			e.NewItems?.Cast<TemplateSlide>().ForEach(
				t => {
					int at = insertIndex++;
					InsertSlide(t.Slide, at);
					SlideContainers.Insert(at, new TemplateSlideContainer(t));
				});

			OnPropertyChanged(nameof(Slides));
		}

		private void OnDuplicateCommand() {
			// Duplicating goes through the clipboard: the copied templates are pasted right after
			// the last selected slide.
			OnCopyCommand();
			OnPasteCommand();
		}

		private void OnAddCommand(TemplateSlide templateSlide) {
			CustomSlide lastSelectedSlide = OrderedSelectedSlides.LastOrDefault();
			// Inserts after the last selected slide, so a selection ending at index 1 inserts at
			// 2; with no selection the slide is appended.
			int creationIndex = lastSelectedSlide == null ? Slides.Count : (Slides.IndexOf(lastSelectedSlide) + 1);

			Theme.UndoStack.BeginCommit(SlideTemplateListActions.Added.ToAction());
			StartIgnoringSelection();

			Theme.UndoStack.Commit(
				() => {
					AllowSelectionForBlock(() => SelectSlide(lastSelectedSlide));
				},
				() => { });

			var newTemplate = new TemplateSlide(null, true);
			Theme.Insert(creationIndex, newTemplate);

			StopIgnoringSelection();
			SelectSlide(newTemplate.Slide);

			Theme.UndoStack.Commit(
				() => { },
				() => { AllowSelectionForBlock(() => SelectSlide(newTemplate.Slide)); });
			Theme.UndoStack.EndCommit(StartIgnoringSelection, StopIgnoringSelection);
		}

		private void OnCopyCommand() {
			ClipboardManagerHelper.CopyFromCollection(GetTemplatesFromSlides(OrderedSelectedSlides));
		}

		private void OnCutCommand() {
			// Cut is a copy followed by a full delete, including its undo block and neighbour
			// selection.
			OnCopyCommand();
			OnDeleteCommand();
		}

		/// <summary>
		/// Pasting needs a theme and clipboard content that PasteStrategy accepts as template
		/// slides.
		/// </summary>
		private bool CanPasteSlides() => Theme != null && PasteStrategy.CanPasteSlides<TemplateSlide>(s => s.Slide.Elements);

		private void OnPasteCommand() {
			// Pasted slides go after the last ordered selected slide, or at the end when nothing
			// is selected.
			int creationIndex = OrderedSelectedSlides.Any() ? Slides.IndexOf(OrderedSelectedSlides.Last()) + 1 : Slides.Count;
			CustomSlide[] originalSelectedSlides = SelectedSlides.ToArray();

			Theme.UndoStack.BeginCommit(SlideTemplateListActions.Paste.ToAction());
			StartIgnoringSelection();

			Theme.UndoStack.Commit(
				() => {
					AllowSelectionForBlock(() => SelectSlides(originalSelectedSlides));
				},
				() => { });

			CustomSlide[] pastedItems = PasteStrategy.PasteSlides<Theme, TemplateSlide>(Theme, creationIndex)
					.Select(c => c.Slide).ToArray();

			StopIgnoringSelection();
			SelectSlides(pastedItems);

			Theme.UndoStack.Commit(
				() => { },
				() => { AllowSelectionForBlock(() => SelectSlides(pastedItems)); });
			Theme.UndoStack.EndCommit(StartIgnoringSelection, StopIgnoringSelection);
		}

		private void OnDeleteCommand() {
			// The slide to select afterwards is taken before removal. It is the slide
			// GetSlideAtOffset returns for the first selected slide, or else the first unselected
			// slide.
			CustomSlide previousSlide = GetSlideAtOffset(Slides, OrderedSelectedSlides.First(), false) ??
			                            Slides.Except(SelectedSlides).FirstOrDefault();
			CustomSlide[] originalSelectedSlides = SelectedSlides.ToArray();

			Theme.UndoStack.BeginCommit(SlideTemplateListActions.Deleted.ToAction());
			StartIgnoringSelection();

			Theme.UndoStack.Commit(
				() => {
					AllowSelectionForBlock(() => SelectSlides(originalSelectedSlides));
				},
				() => { });

			Theme.Remove(GetTemplatesFromSlides(OrderedSelectedSlides).ToArray());

			StopIgnoringSelection();
			SelectSlide(previousSlide);

			Theme.UndoStack.Commit(
				() => { },
				() => { AllowSelectionForBlock(() => SelectSlide(previousSlide)); });
			Theme.UndoStack.EndCommit(StartIgnoringSelection, StopIgnoringSelection);
		}

		/// <summary>
		/// Needs more than one slide, so deleting can never leave the theme empty; texture mode
		/// forbids removal.
		/// </summary>
		private bool IsRemovable() => Theme != null && EditMode != EditMode.TextureEditor && SelectedSlides.Any() && Slides.Count() > 1;

		/// <summary>
		/// Matches by reference; null when no theme is set or no template owns the slide.
		/// </summary>
		private TemplateSlide GetTemplateFromSlide(CustomSlide slide) => Theme?.FirstOrDefault(t => ReferenceEquals(t.Slide, slide));

		private IEnumerable<TemplateSlide> GetTemplatesFromSlides(IEnumerable<CustomSlide> slides) => slides.Select(GetTemplateFromSlide);

		/// <summary>
		/// Indexes SlideContainers, so an out-of-range index yields null rather than throwing.
		/// </summary>
		protected override CustomSlide GetSlide(int slideIndex) => SlideContainers.ElementAtOrDefault(slideIndex)?.Slide;
	}
}
