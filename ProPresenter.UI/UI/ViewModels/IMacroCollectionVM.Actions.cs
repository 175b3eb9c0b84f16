namespace ProPresenter.UI.ViewModels
{
    public partial interface IMacroCollectionVM
    {
        /// <summary>The macro (a FrameworkElement) the actions menu was opened on, where the action editor opens; object, so the VM loads without WPF.</summary>
        object MenuTarget { set; }
    }
}
