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
        SetSlideCueTransition = 16384,
        Duplicate = 32768
    }
}
