namespace ProPresenter.UI
{
    /// <summary>The view that fills the main window's centre.</summary>
    public enum InlineType
    {
        MainView,
        /// <summary>The show view, as the main window's hotkeys name it.</summary>
        Control = MainView,
        /// <summary>The show view, whose selected slides the theme commands take (SlideSelectorStrategy).</summary>
        PresentationEditor = MainView,
        Bible,
        CCLIEditor,
        ImmersiveSlideEditor,
        Library,
        LibraryPlaylist,
        MaskEditor,
        MediaLibrary,
        MessagesPresentationEditor,
        Presentation,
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
