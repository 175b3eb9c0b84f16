using ProPresenter.DO.PCO;
using ProPresenter.DO.Playlists;

namespace ProPresenter.DO.General
{
    /// <summary>Links the songs of a plan to the library's presentations.</summary>
    public interface IMatchSongsInteractor
    {
        void Execute(PCOPlan plan, PCOPlaylist playlist);
    }
}
