using Pro.UI.Components;
using ProPresenter.DO.Calendar;
using ProPresenter.DO.Playlists;
using System.Windows.Input;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The calendar window's view model, as the main window binds it.</summary>
    public partial interface ICalendarVM
    {
        ICommand<GeneralPlaylist> ShowCalendarCommand { get; }

        ICommand ToggleCalendarEnabledCommand { get; }

        ICommand AddEventCommand { get; }

        Event SelectedEvent { get; set; }
    }
}
