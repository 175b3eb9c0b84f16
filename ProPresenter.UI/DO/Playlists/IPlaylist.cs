using System;

namespace ProPresenter.DO.Playlists
{
    /// <summary>A playlist or a folder of playlists holding items of type T.</summary>
    public interface IPlaylist<T> where T : class
    {
        Guid ID { get; }

        string Name { get; set; }

        /// <summary>The folder that holds it; null at the top.</summary>
        IPlaylist<T> Parent { get; set; }

        PlaylistType Type { get; }
    }
}
