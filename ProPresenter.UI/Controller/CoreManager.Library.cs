using System;
using ProPresenter.DO.Cues;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        private ProPresenterCue _activePlaylistItem;

        public event Action<ProPresenterCue, ProPresenterCue> ActivePlaylistItemChanged;

        /// <summary>The selected library or playlist item.</summary>
        public ProPresenterCue ActivePlaylistItem
        {
            get => _activePlaylistItem;
            set => SetValue(nameof(ActivePlaylistItem), ref _activePlaylistItem, value, (o, n) => ActivePlaylistItemChanged?.Invoke(o, n));
        }
    }
}
