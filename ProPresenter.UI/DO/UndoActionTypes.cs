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
        PCOLiveLinkTypeChange = 65536,

        // Inspectors: plain names (bit 29 and a number above the flags), not for combining
        UpdateScrollingTextEnabled = 0x20000000,
        UpdateScrollingTextRate = 0x20010000,
        UpdateScrollingTextRepeats = 0x20020000,
        UpdateScrollingTextRepeatDistance = 0x20030000,
        UpdateScrollingTextDirection = 0x20040000,
        UpdateScrollingTextStartposition = 0x20050000,
        UpdateScrollingTextFadeLeft = 0x20060000,
        UpdateScrollingTextFadeRight = 0x20070000,
        ChangeBuildDelivery = 0x20080000,
        ChangeBuildStart = 0x20090000,
        ChangeBuildDelay = 0x200A0000,
        CreateOrRemoveAllElementBuilds = 0x200B0000,
        CreateElementBuildIn = 0x200C0000,
        CreateElementBuildOut = 0x200D0000,
        RemoveElementBuildIn = 0x200E0000,
        RemoveElementBuildOut = 0x200F0000
    }
}
