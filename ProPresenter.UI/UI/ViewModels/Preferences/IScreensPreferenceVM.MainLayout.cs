using System;

namespace ProPresenter.UI.ViewModels.Preferences
{
    public partial interface IScreensPreferenceVM
    {
        /// <summary>Asks for the screen configuration window.</summary>
        event Action ShowScreenConfig;
    }
}
