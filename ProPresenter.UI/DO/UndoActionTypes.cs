using System;

namespace ProPresenter.DO
{
    /// <summary>The kinds of document change the undo stacks name.</summary>
    [Flags]
    public enum UndoActionTypes
    {
        None = 0,
        PropertiesChanged = 1,
        UpdateUI = 2,
        AddCue = 4,
        RemoveCue = 8,
        MoveCue = 16,
        CopyCueGroup = 32,
        ModifyPresentation = 64,
        DocumentTextChanged = 128,
        DocumentTokensChanged = 256,
        ActionInsertModify = 512,
        PlaylistsRemove = 1024,
        SelectScreen = 2048,
        LibraryPLaylistConvertPCOPlaylist = 4096,
        Playlist_Edit = 8192,
        CCLILayoutText = 16384,
        CCLILayoutTokens = 32768,
        Format_Edit_SlideLink_UpdateTextSource = 1 << 16,
        Format_Edit_SlideLink_TogglePreserveNotesFormat = 1 << 17,
        Format_Edit_SlideLink_UpdateMatchPattern = 1 << 18,
        ChangingClockTextLinkObjectDateFormat = 1 << 19,
        ChangingClockTextLinkObjectTimeFormat = 1 << 20,
        ChangingClockTextLinkObjectUse24HourFormat = 1 << 21,
        ChangingClockTextLinkObjectToDefaultClockData = 1 << 22,
        SetTextLinkEnabled = 1 << 23,
        SetTextLinkType = 1 << 24,
        SetTextLinkElementSource = 1 << 25,
        SetTimerTextLink = 1 << 26,
        TimerTextLinkFormattingChange = 1 << 27
    }
}
