using System;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;
using ProPresenter.UI.CueInspector;

namespace ProPresenter.UI
{
    // The MainLayout members that open another area's window: each area's issue replaces its own here.
    public partial class MainLayout
    {

        public void OnOpenMultiTracksCommand() => throw new NotImplementedException("MultiTracks import: issue 20");

        public void OnOpenSongSelectCommand() => throw new NotImplementedException("SongSelect import: issue 20");


        public void OnFindCommand(bool fromMainWindow, SearchContext context) => throw new NotImplementedException("Quick search: issue 20");
    }
}
