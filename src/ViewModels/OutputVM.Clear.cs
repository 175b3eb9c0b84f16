/*
 * Gives OutputVM one clear command per layer, each passing straight to _manager; messages go
 * through the general ClearLayer with ClearType.Messages.
 */
using System.Windows.Input;
using Pro.UI.Components;
using ProPresenter.DO.Actions;

namespace ProPresenter.ViewModels
{
    public partial class OutputVM
    {
        public ICommand ClearSlideCommand => new RelayCommand(_manager.ClearSlide);

        public ICommand ClearBackgroundCommand => new RelayCommand(_manager.ClearBackground);

        public ICommand ClearPropsCommand => new RelayCommand(_manager.ClearProps);

        public ICommand ClearAudioCommand => new RelayCommand(_manager.ClearAudio);

        public ICommand ClearMessagesCommand => new RelayCommand(() => _manager.ClearLayer(ClearType.Messages));

        public ICommand ClearAnnouncementCommand => new RelayCommand(_manager.ClearAnnouncements);
    }
}
