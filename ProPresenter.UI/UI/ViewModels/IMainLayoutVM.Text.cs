/*
 * Makes IMainLayoutVM an INotifyPropertyChanged and adds the template and mask editor view models.
 */
namespace ProPresenter.UI.ViewModels
{
    public partial interface IMainLayoutVM : System.ComponentModel.INotifyPropertyChanged
    {
        ITemplateEditorVM TemplateEditorVM { get; }
        IMaskEditorVM MaskEditorVM { get; }
    }
}
