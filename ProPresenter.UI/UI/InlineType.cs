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
        TemplateEditorStage,
        TemplateLibrary,
        ThemeEditor,
        /// <summary>The show view with its library, as the text style commands name it.</summary>
        Library = MainView,
        /// <summary>The theme editor, as the text style commands name it.</summary>
        TemplateEditor = ThemeEditor
    }
}
