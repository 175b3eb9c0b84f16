/*
 * Carries an edit mode and a settable CommandTargetType. Four typed commands apply document,
 * paragraph, run and line fill mask settings, each taking its own parameter object.
 */
using ProPresenter.DO;
using ProPresenter.UI.Commands;
using Pro.UI.Components;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The text inspector of the slide editor, as the editors see it.</summary>
    public partial interface ITextInspectorVM
    {
        EditMode EditMode { get; set; }
        CommandTargetType CommandTargetType { get; set; }

        ICommand<DocumentSettingsCommandParameters> ApplyDocumentSettingsCommand { get; }
        ICommand<ParagraphSettingsCommandParameters> ApplyParagraphSettingsCommand { get; }
        ICommand<RunSettingsCommandParameters> ApplyRunSettingsCommand { get; }
        ICommand<LineFillMaskCommandParameters> ApplyLineFillMaskSettingsCommand { get; }
    }
}
