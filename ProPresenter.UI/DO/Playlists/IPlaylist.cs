using System;

namespace ProPresenter.DO.Playlists
{
    /// <summary>A playlist or a folder of playlists holding items of type T.</summary>
    public interface IPlaylist<T> where T : class
    {
        Guid ID { get; }

        string Name { get; set; }

        PlaylistType Type { get; }

        /// <summary>The folder the playlist is in; null at the top.</summary>
        IPlaylist<T> Parent { get; set; }
    }
}
