using ProPresenter.DO.SongSelect;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        /// <summary>
        /// Made on first use; it gets the folder setting as a function, not a value.
        /// </summary>
        private SongSelectConsumer _songSelectConsumer;

        /// <summary>The SongSelect client, on the folder that Services settings name for its stand-in.</summary>
        public SongSelectConsumer SongSelectConsumer => _songSelectConsumer ??= new SongSelectConsumer(() => DO.Preferences.Services.Settings.SongSelectFolder);
    }
}
