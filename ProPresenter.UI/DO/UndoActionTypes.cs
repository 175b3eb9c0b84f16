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

        // Links: plain names (bit 30 and a number above the flags), not for combining
        Format_Edit_SlideLink_UpdateTextSource = 0x40000000,
        Format_Edit_SlideLink_TogglePreserveNotesFormat = 0x40010000,
        Format_Edit_SlideLink_UpdateMatchPattern = 0x40020000,
        ChangingClockTextLinkObjectDateFormat = 0x40030000,
        ChangingClockTextLinkObjectTimeFormat = 0x40040000,
        ChangingClockTextLinkObjectUse24HourFormat = 0x40050000,
        ChangingClockTextLinkObjectToDefaultClockData = 0x40060000,
        SetTextLinkEnabled = 0x40070000,
        SetTextLinkType = 0x40080000,
        SetTextLinkElementSource = 0x40090000,
        SetTimerTextLink = 0x400A0000,
        TimerTextLinkFormattingChange = 0x400B0000,
        TimerSourceUpdated = 0x400C0000,
        SlideCountLink_SlideCountType_Changed = 0x400D0000,
        TextInspectorUpdateRssFeedContentmode = 0x400E0000,
        TextInspectorUpdateRssFeedUrl = 0x400F0000,
        TextInspectorUpdateRssFeedTextDelimiter = 0x40100000,
        PlaylistItemLink_PlaylistItemSource_Changed = 0x40110000,
        PlaylistItemLink_ShowArrangement_Changed = 0x40120000,
        Format_Edit_StageMessageLink_ToggleFlash = 0x40130000,
        Format_Edit_StageMessageLink_UpdateFlashColor = 0x40140000,
        TextLinkSourceUpdated = 0x40150000,
        TextLinkTimerFormatDataUpdated = 0x40160000,
        SlideLabelTextLinkUpdated = 0x40170000,
        SlideLabelFillLinkUpdated = 0x40180000,
        GroupFillLinkUpdated = 0x40190000,
        GroupNameLinkUpdated = 0x401A0000,
        AudioCountdownIgnoreLoopUpdated = 0x401B0000,
        AudioCountdownFormatDataUpdated = 0x401C0000,
        AudioCountdownTimeFormatUpdated = 0x401D0000,
        VideoCountdownLink_IgnoreLooping = 0x401E0000,
        VideoCountdownLink_ColorChanged = 0x401F0000,
        TimerTextLink_FormatChanged = 0x40200000,
        VideoCountdownLink_AvailableLogicChanged = 0x40210000,
        TextInspectorUpdateFileFeedSource = 0x40220000,
        ChangeImageFillLinkTargetSourceMode = 0x40230000
    }
}
