/*
 * Exposes the clear groups as item view models with an active group and multi-selection. It also
 * holds a validation rule for names, a flag for renaming the next item, and a GotFocusCommand.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using Pro.Common.Collections;
using ProPresenter.DO.ClearGroups;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The clear groups window.</summary>
    public partial interface IClearGroupCollectionVM : INotifyPropertyChanged
    {
        ClearGroupCollection ClearGroupCollection { get; }

        INotifyEnumerableChanged<IClearGroupItemVM> ClearGroups { get; }

        IClearGroupItemVM ActiveGroup { get; set; }

        ObservableCollection<IClearGroupItemVM> SelectedGroups { get; }

        ValidationRule NameValidationRule { get; }

        bool RenameNextItem { get; set; }

        ICommand GotFocusCommand { get; }
    }
}
