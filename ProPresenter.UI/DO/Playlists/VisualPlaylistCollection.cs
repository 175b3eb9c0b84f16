namespace ProPresenter.DO.Playlists
{
    public class VisualPlaylistCollection : MediaPlaylistCollection
    {
    }
}
