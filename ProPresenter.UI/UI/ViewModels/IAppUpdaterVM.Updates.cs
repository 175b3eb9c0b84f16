using System.ComponentModel;
using System.Windows.Input;
using Pro.Registration.InteropData;
using Pro.UI.Components;
using ProPresenter.DO.Updates;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IAppUpdaterVM : INotifyPropertyChanged
    {
        /// <summary>The check at start: tells of a newer release only as the settings ask.</summary>
        ICommand AutoCheckUpdatesCommand { get; }

        ICommand SilentCheckUpdatesCommand { get; }

        ICommand<ReleaseChannel> SwitchChannelCommand { get; }

        ICommand<UpdateResults> DownloadUpdateCommand { get; }

        UpdateResults UpdateResults { get; }
    }
}
