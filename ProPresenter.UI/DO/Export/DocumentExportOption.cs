/*
 * Chooses how ExportProcess writes presentations: .pro files, one bundle, or text.
 */
namespace ProPresenter.DO.Export
{
    public enum DocumentExportOption
    {
        ProPresentation,
        ProBundle,
        PlainText
    }
}
