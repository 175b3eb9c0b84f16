using System;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IAppUpdaterVM
    {
        /// <summary>Raised after each check for a program update, with whether the user asked for it.</summary>
        event Action<bool> CheckUpdateCompleted;

        bool IsUpdateDialogVisible { get; }
    }
}
