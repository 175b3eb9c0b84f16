using System;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;
using ProPresenter.UI.CueInspector;

namespace ProPresenter.UI
{
    // The MainLayout members that open another area's window: each area's issue replaces its own here.
    public partial class MainLayout
    {
        public void OnOpenPreferencesCommand() => throw new NotImplementedException("Preferences window: issue 16");

        public void OnOpenPreferencesByIndexCommand(PreferencesTab tab) => throw new NotImplementedException("Preferences window: issue 16");

        public void OnOpenMultiTracksCommand() => throw new NotImplementedException("MultiTracks import: issue 20");

        public void OnOpenSongSelectCommand() => throw new NotImplementedException("SongSelect import: issue 20");


        public void OnOpenMediaInspectorCommand(InspectorParameter parameter) => throw new NotImplementedException("Media inspector: issue 12");

        public void OnFindCommand(bool fromMainWindow, SearchContext context) => throw new NotImplementedException("Quick search: issue 20");
    }
}
