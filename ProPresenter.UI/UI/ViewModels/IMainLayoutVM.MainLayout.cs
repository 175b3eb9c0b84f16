using System;
using ProPresenter.DO.Playlists;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IMainLayoutVM
    {
        /// <summary>Asks for the window of the popup type.</summary>
        event Action<PopupType> SetSelectedView;

        /// <summary>Asks for the calendar, at the playlist.</summary>
        event Action<GeneralPlaylist> ShowCalendar;

        event Action ShowOutputConfiguration;

        /// <summary>Asks for the preferences at the tab (its index).</summary>
        event Action<int> OpenPreferences;
    }
}
