using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pro.DO.Triggering;
using ProPresenter.DO.Actions;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The actions menu of slides and macros: adds, edits and removes the actions of the selected items.</summary>
    public partial interface IActionsMenuVM
    {
        IActionRepository SelectedItem { get; set; }

        ObservableCollection<IActionRepository> SelectedItems { get; }

        /// <summary>Asks to edit the action (of the item, among the selected items).</summary>
        event Action<ActionBase, IActionRepository, IEnumerable<IActionRepository>> ShowActionDialog;
    }
}
