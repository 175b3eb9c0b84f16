using System.Linq;
using ProPresenter.DO.Cues;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        /// <summary>Triggers a header item: the header of the active playlist with this action becomes the active item.</summary>
        public void TriggerHeaderAction(HeaderAction action)
        {
            var header = ActiveLibraryPlaylist?.OfType<HeaderCue>().FirstOrDefault(h => h.HeaderAction == action);
            if (header != null)
            {
                ActivePlaylistItem = header;
            }
        }
    }
}
