/*
 * Exposes the custom presentation the document inspector works on.
 */
using ProPresenter.DO.Presentation;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IDocumentInspectorVM
    {
        CustomPresentation Presentation { get; set; }
    }
}
