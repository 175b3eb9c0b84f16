using System.Windows.Controls;

namespace ProPresenter.UI.LibraryView
{
    /// <summary>The tree of the library's playlists and playlist folders.</summary>
    public class PlaylistTreeView : TreeView
    {
    }
}
