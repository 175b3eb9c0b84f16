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

        public void OnOpenPCOLiveCommand() => throw new NotImplementedException("Planning Center: issue 19");

        public void OnOpenPCOAttachmentManagerCommand() => throw new NotImplementedException("Planning Center attachments: issue 19");


        public void OnOpenMediaInspectorCommand(InspectorParameter parameter) => throw new NotImplementedException("Media inspector: issue 12");
    }
}
