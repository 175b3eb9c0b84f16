/*
 * Holds the contiguous playlist flag, false by default; its setter records the change without
 * writing the settings file.
 */
namespace ProPresenter.DO.Preferences
{
    /// <summary>The General tab's settings.</summary>
    public partial class General
    {
        private bool _contiguousPlaylist;

        public bool ContiguousPlaylist { get => _contiguousPlaylist; set => SetValue(ref _contiguousPlaylist, value, nameof(ContiguousPlaylist)); }
    }
}
