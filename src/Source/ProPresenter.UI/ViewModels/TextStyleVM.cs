/*
 * Connects text style commands to an ITextStyleFacade. The commands copy a style to the clipboard,
 * paste it onto target elements, apply the current style to all slides or apply a template, and
 * apply document, paragraph or run settings to the text of the selected slides. Enablement checks
 * are forwarded to the facade and the clipboard. Settings changes are wrapped in one undo commit
 * per undo stack. CanShowTextStylePopover notifications are forwarded from the facade.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components.Reversibility;
using Pro.Common.Utility;
using Pro.Text.Reversibility;
using Pro.UI.Components;
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Themes;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
	public class TextStyleVM : Pro.Common.Components.LinkedNotifyPropertyChangedBase, ProPresenter.UI.ViewModels.ITextStyleVM, System.ComponentModel.INotifyPropertyChanged
	{
		private readonly ITextStyleFacade _textStyleFacade;

		public bool CanShowTextStylePopover
		{
			get
			{
				return _textStyleFacade.CanShowTextStylePopover;
			}
		}

		/// <summary>
		/// Each getter builds a new RelayCommand on every read. The tuple commands carry a settings
		/// mutator, the undo action type and the finalize flag.
		/// </summary>
		public ICommand<TargetStrategy> CopyTextStyleCommand => new RelayCommand<TargetStrategy>(OnCopyTextStyleCommand, CanCopyTextStyle);
		public ICommand<TargetStrategy> PasteTextStyleCommand => new RelayCommand<TargetStrategy>(OnPasteTextStyleCommand, CanPasteTextStyle);
		public System.Windows.Input.ICommand ApplyTextStyleToAllSlidesCommand => new RelayCommand(OnApplyTextStyleToAllSlidesCommand, CanApplyTextStyleToAllSlides);
		public ICommand<TemplateSlide> ApplyTemplateCommand => new RelayCommand<TemplateSlide>(OnApplyTemplateCommand);
		public ICommand<(Action<Pro.Text.TextDocumentSettings>, UndoActionTypes, bool)> ApplyDocumentSettingsCommand
			=> new RelayCommand<(Action<Pro.Text.TextDocumentSettings> p, UndoActionTypes d, bool a)>(ApplyDocumentSettings);
		public ICommand<(Action<Pro.Text.ParagraphSettings>, UndoActionTypes, bool)> ApplyParagraphSettingsCommand
			=> new RelayCommand<(Action<Pro.Text.ParagraphSettings> p, UndoActionTypes d, bool a)>(ApplyParagraphSettings);
		public ICommand<(Action<Pro.Text.RunSettings>, UndoActionTypes, bool)> ApplyRunSettingsCommand
			=> new RelayCommand<(Action<Pro.Text.RunSettings> p, UndoActionTypes d, bool a)>(ApplyRunSettings);

		public TextStyleVM(ITextStyleFacade textStyleFacade)
		{
			_textStyleFacade = textStyleFacade;

			// Not actually a link used in xaml, we just want to trigger PropertyChanged based on an external source.
			this.LinkProperties(nameof(CanShowTextStylePopover), nameof(CanShowTextStylePopover));

			_textStyleFacade.PropertyChanged += RaiseLinkedValues;
		}

		private void OnCopyTextStyleCommand(TargetStrategy strategy)
		{
			ClipboardManager.SetData(_textStyleFacade.GetCurrentTextStyle(strategy));
		}

		private bool CanCopyTextStyle(TargetStrategy strategy)
		{
			return _textStyleFacade.CanCopyTextStyle(strategy);
		}

		private void OnPasteTextStyleCommand(TargetStrategy strategy)
		{
			// Expects the clipboard to hold a TextStyle. CanPasteTextStyle checks this and also
			// checks that the strategy yields at least one element.
			ClipboardManager.GetData<TextStyle>().Apply(_textStyleFacade.GetTargetElements(strategy).ToArray());
		}

		private bool CanPasteTextStyle(TargetStrategy strategy)
		{
			return ClipboardManager.ContainsData<TextStyle>() && _textStyleFacade.GetTargetElements(strategy).Any();
		}

		private void OnApplyTextStyleToAllSlidesCommand()
		{
			// Uses the facade's parameterless current style as the source and applies it to every
			// element the AllSlides strategy returns.
			_textStyleFacade.GetCurrentTextStyle().Apply(_textStyleFacade.GetTargetElements(TargetStrategy.AllSlides).ToArray());
		}

		private bool CanApplyTextStyleToAllSlides()
		{
			return _textStyleFacade.CanCopyTextStyle();
		}

		private void OnApplyTemplateCommand(TemplateSlide template)
		{
			_textStyleFacade.ApplyTemplate(template);
		}
		
		private void ApplyDocumentSettings((Action<Pro.Text.TextDocumentSettings> settingsChange, UndoActionTypes undoType, bool autoFinalize) p)
			=> ApplyChange(e => p.settingsChange(e.Text.Settings), p.undoType, p.autoFinalize);

		private void ApplyParagraphSettings((Action<Pro.Text.ParagraphSettings> settingsChange, UndoActionTypes undoType, bool autoFinalize) p)
			=> ApplyChange(e => e.Text.IterateParagraphs(Range.All, paragraph => p.settingsChange(paragraph.Settings)), p.undoType, p.autoFinalize);

		private void ApplyRunSettings((Action<Pro.Text.RunSettings> settingsChange, UndoActionTypes undoType, bool autoFinalize) p)
			=> ApplyChange(e => e.Text.IterateRuns(Range.All, false, r => p.settingsChange(r.Settings)), p.undoType, p.autoFinalize);

		private void ApplyChange(Action<ClosedBezierPath> action, UndoActionTypes undoType, bool autoFinalize)
		{
			var elements = _textStyleFacade.GetTargetElements(TargetStrategy.SelectedSlides);
			// With no target elements, no undo commit is opened at all.
			if (elements.Empty()) return;
			// Groups elements by undo stack so each stack gets one Begin/End commit pair around
			// all of its elements. For example, five elements on two stacks give two undo entries.
			// Elements with a null stack are still changed, but without an undo commit.
			foreach (var (stack, e) in from t in elements group t by t.UndoStack)
			{
				stack?.BeginCommit(undoType.ToAction());
				e.ForEach(action);
				stack?.EndCommit(null, null, autoFinalize);
			}
		}
	}
}
