namespace ProPresenter.DO.Playlists
{
    public class AudioPlaylistCollection : MediaPlaylistCollection
    {
    }
}
