/*
 * View model for a text inspector that reads and edits text settings of the selected
 * ClosedBezierPath elements in a shared canvas selection collection. It hooks each path's
 * property, line fill mask and text attribute events as paths enter the selection and unhooks them
 * as they leave, and turns every such event into change notices for its derived properties. Its
 * commands resolve the documents to edit through GetActiveDocuments, change document, paragraph or
 * run settings, and wrap each change in one undo commit on the first element's undo stack. Line
 * fill mask edits go to every selected path.
 */
namespace ProPresenter.ViewModels.Editor
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using ProPresenter.DO.Slide.Custom.Elements;
	using Pro.Common.Collections;
	using Pro.Common.Components;
	using Pro.Common.Components.Reversibility;
	using Pro.Common.Mathematics;
	using Pro.Editor;
	using Pro.UI.Components;
	//using Pro.UI.Controls.FormattedTextBox;
	using Pro.Text;
	using ProPresenter.UI.Commands;
	using ProPresenter.UI.SlideEditor.Inspectors;
	using ProPresenter.UI.ViewModels;
	using EditMode = ProPresenter.DO.EditMode;

	public partial class TextInspectorVM : NotifyPropertyChangedBase, ITextInspectorVM
	{
		private readonly ObservableCollection<ICanvasElement> _selectedElements;
		private EditMode _editMode;

		private IEnumerable<ClosedBezierPath> SelectedElements => _selectedElements.OfType<ClosedBezierPath>();
		/// <summary>
		/// An element in edit mode wins over selection order, so the path being typed into drives
		/// all inspector values; otherwise the first selected path does.
		/// </summary>
		private ClosedBezierPath FirstElement => SelectedElements.FirstOrDefault(e => e.IsEditModeActive) ?? SelectedElements.FirstOrDefault();
		private UndoStack UndoStack => FirstElement?.UndoStack;

		public CommandTargetType CommandTargetType { get; set; }	
		public Range[] SelectionRanges => FirstElement?.EditTextbox?.SelectionRanges;
		public int CaretIndex => FirstElement?.EditTextbox?.CaretIndex ?? 0;
		public EditMode EditMode
		{
			get => _editMode;
			// ShowTextStyleControls depends on EditMode, so its change notice is raised together
			// with EditMode's.
			set => SetValue(nameof(EditMode), ref _editMode, value, () => OnPropertyChanged(nameof(ShowTextStyleControls)));
		}
		public RunSettings ActiveRunSettings
		{
			get
			{
				// With nothing selected or in Layer mode there is no text selection to follow, so
				// the document-wide run settings are shown; a fresh RunSettings stands in when no
				// path exists.
				if (_selectedElements.Count == 0 ||
				   (EditMode == EditMode.Layer))
				{
					return FirstElement?.Text.Attributes.RunSettings ?? new RunSettings();
				}

				return FirstElement?.EditTextbox?.ActiveRunSettings ?? FirstElement?.Text.Attributes.RunSettings ?? new RunSettings();
			}
		}
		public TextDocument ActiveDocument => FirstElement?.Text;
		public LineFillMask ActiveLineFillMask => FirstElement?.LineFillMask;

		/// <summary>
		/// Each read of a command property builds a new RelayCommand over the matching handler.
		/// </summary>
		public ICommand<DocumentSettingsCommandParameters> ApplyDocumentSettingsCommand => new RelayCommand<DocumentSettingsCommandParameters>(OnApplyDocumentSettingsCommand);
		public ICommand<ParagraphSettingsCommandParameters> ApplyParagraphSettingsCommand => new RelayCommand<ParagraphSettingsCommandParameters>(OnApplyParagraphSettingsCommand);
		public ICommand<RunSettingsCommandParameters> ApplyRunSettingsCommand => new RelayCommand<RunSettingsCommandParameters>(OnApplyRunSettingsCommand);
		public ICommand<LineFillMaskCommandParameters> ApplyLineFillMaskSettingsCommand => new RelayCommand<LineFillMaskCommandParameters>(OnApplyLineFillMaskSettingsCommand);

		public System.Windows.Input.ICommand FocusTextBoxCommand
		{
			get
			{
				return new RelayCommand(() =>
				{
					FirstElement?.EditTextbox?.Focus();
				});
			}
		}

		public IScrollingTextInspectorVM ScrollingTextInspectorVM { get; }

		public IEnumerable<ListPreset> AvailableListPresets { get; } = Enum.GetValues(typeof(ListPreset)).
			Cast<ListPreset>().Where(p => p != ListPreset.None);

		public TextInspectorVM(ObservableCollection<ICanvasElement> selectedElements)
		{
			_selectedElements = selectedElements;
			// Notices are raised first, then removed paths are unhooked and added paths hooked.
			_selectedElements.CollectionChanged += (s, e) =>
			{
				NotifyPropertyChanges();

				e.OldItems?.
					OfType<ClosedBezierPath>().
					ForEach(TeardownElement);

				e.NewItems?.
					OfType<ClosedBezierPath>().
					ForEach(SetupElement);
			};

			ScrollingTextInspectorVM = new ScrollingTextInspectorVM(selectedElements, null);
		}

		private void SetupElement(ClosedBezierPath element)
		{
			// Unhooking first keeps a path that is added again from getting each handler twice.
			TeardownElement(element);
			element.PropertyChanged += Element_PropertyChanged;
			element.LineFillMask.PropertyChanged += LineFillMask_PropertyChanged;
			element.Text.AttributesChanged += TextOnAttributesChanged;
		}

		private void TextOnAttributesChanged()
		{
			OnPropertyChanged(nameof(ActiveRunSettings));
		}

		private void TeardownElement(ClosedBezierPath element)
		{
			element.PropertyChanged -= Element_PropertyChanged;
			element.LineFillMask.PropertyChanged -= LineFillMask_PropertyChanged;
			element.Text.AttributesChanged -= TextOnAttributesChanged;
		}

		private void Element_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{

			// Only an edit mode switch and a Text replacement affect inspector values; any other
			// property name returns without raising notices.
			switch (e.PropertyName)
			{
				case nameof(ClosedBezierPath.IsEditModeActive):
					Element_IsEditModeActiveChanged((ClosedBezierPath)sender);
					return;

				case nameof(ClosedBezierPath.Text):
					break;

				default:
					return;
			}

			NotifyPropertyChanges();
		}

		private void Element_IsEditModeActiveChanged(ClosedBezierPath path)
		{
			if (path.IsInlineEditActive)
			{
				// While inline editing, every caret move re-raises the notices so SelectionRanges,
				// CaretIndex and ActiveRunSettings follow the caret.
				path.EditTextbox.CaretPositionChanged += (p, l, i) => NotifyPropertyChanges();
			}

			NotifyPropertyChanges();
		}

		private void LineFillMask_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanges();
		}

		private void NotifyPropertyChanges()
		{
			OnPropertyChanged(nameof(ActiveDocument));
			OnPropertyChanged(nameof(ActiveLineFillMask));
			OnPropertyChanged(nameof(SelectionRanges));
			OnPropertyChanged(nameof(CaretIndex));
			OnPropertyChanged(nameof(ActiveRunSettings));
		}

		/// <summary>
		/// The out flag tells callers whether SelectionRanges apply: true only when the first path
		/// is in edit mode, in which case its document alone is returned; otherwise every selected
		/// path's document is edited. No paths yields an empty array.
		/// </summary>
		private IEnumerable<TextDocument> GetActiveDocuments(out bool editModeActive)
		{
			var element = FirstElement;
			editModeActive = false;
			if (element == null) return new TextDocument[0];

			if (element.IsEditModeActive)
			{
				editModeActive = true;
				return new[] { element.Text };
			}

			return SelectedElements.Select(e => e.Text);
		}

		private void OnApplyDocumentSettingsCommand(DocumentSettingsCommandParameters parameters)
		{
			// Begin and end calls bracket all documents, so edits across several paths undo as one
			// step; with no undo stack the edits still run.
			UndoStack?.BeginCommit(parameters.UndoActionType.ToAction());

			foreach (var document in GetActiveDocuments(out var _))
			{
				parameters.SettingsAction.Invoke(document.Settings, RangeSelectionType.None);
			}

			UndoStack?.EndCommit(autoFinalize: parameters.AutoFinalize);
		}

		private void OnApplyParagraphSettingsCommand(ParagraphSettingsCommandParameters parameters)
		{
			UndoStack?.BeginCommit(parameters.UndoActionType.ToAction());

			foreach (var document in GetActiveDocuments(out var editModeActive))
			{
				// Outside text editing, or in Layer mode, every paragraph is changed and no
				// selection type is passed.
				if (EditMode == EditMode.Layer || !editModeActive)
				{
					// The action gets the paragraph settings and the settings of the paragraph's
					// first item.
					document.IterateParagraphs(Range.All, p => parameters.SettingsAction.Invoke(p.Settings, p.First().Settings, RangeSelectionType.None));
				}
				else
				{
					// The selection type is worked out per document from the caret textbox's
					// ranges.
					var rangeSelectionType = SelectionRanges.GetRangeSelectionType(document);
					document.IterateParagraphs(SelectionRanges, p => parameters.SettingsAction.Invoke(p.Settings, p.First().Settings, rangeSelectionType));
				}
			}

			UndoStack?.EndCommit(autoFinalize: parameters.AutoFinalize);
		}

		private void OnApplyRunSettingsCommand(RunSettingsCommandParameters parameters)
		{
			UndoStack?.BeginCommit(parameters.UndoActionType.ToAction());

			foreach (var document in GetActiveDocuments(out var editModeActive))
			{
				if (EditMode == EditMode.Layer || !editModeActive)
				{
					document.IterateRuns(Range.All, true, r => parameters.SettingsAction.Invoke(r.Settings, RangeSelectionType.None));
				}
				else
				{
					// A caret with no selected text has no runs to change, so the action edits the
					// settings reported as active, with RangeSelectionType.All.
					if (SelectionRanges.ContainsSelection())
					{
						var rangeSelectionType = SelectionRanges.GetRangeSelectionType(document);
						document.IterateRuns(SelectionRanges, true, r => parameters.SettingsAction.Invoke(r.Settings, rangeSelectionType));
					}
					else
					{
						parameters.SettingsAction.Invoke(ActiveRunSettings, RangeSelectionType.All);
					}
				}
			}

			UndoStack?.EndCommit(autoFinalize: parameters.AutoFinalize);
		}

		private void OnApplyLineFillMaskSettingsCommand(LineFillMaskCommandParameters parameters)
		{
			UndoStack?.BeginCommit(parameters.UndoActionType.ToAction());

			// The mask is changed on every selected path whatever the edit mode, unlike the text
			// commands above.
			SelectedElements.ForEach(e => parameters.SettingsAction.Invoke(e.LineFillMask, RangeSelectionType.None));

			UndoStack?.EndCommit(autoFinalize: parameters.AutoFinalize);
		}
	}
}
