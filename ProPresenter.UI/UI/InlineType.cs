namespace ProPresenter.UI
{
    /// <summary>The view that fills the main window's centre.</summary>
    public enum InlineType
    {
        MainView,
        /// <summary>The show view, as the main window's hotkeys name it.</summary>
        Control = MainView,
        Bible,
        CCLIEditor,
        ImmersiveSlideEditor,
        Library,
        LibraryPlaylist,
        MaskEditor,
        MediaLibrary,
        MessagesPresentationEditor,
        Presentation,
        PresentationEditor,
        PropsPresentation,
        Reflow,
        ReflowImage,
        ReflowText,
        ReflowView,
        StagePresentation,
        TemplateEditor,
        TemplateEditorStage,
        TemplateLibrary,
        ThemeEditor
    }
}
