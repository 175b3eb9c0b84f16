using System.Windows;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IMacroCollectionVM
    {
        /// <summary>The macro the actions menu was opened on, where the action editor opens.</summary>
        FrameworkElement ContextMenuTarget { get; set; }
    }
}
