namespace ProPresenter.DO
{
    /// <summary>What the slide editor edits.</summary>
    public enum EditMode
    {
        Slides,
        Presentation,
        Props,
        Prop = Props,
        Stage,
        StageLayout = Stage,
        Mask,
        TemplateEditor,
        TextureEditor,
        DefaultTemplates = TemplateEditor,
        CCLILicence = TextureEditor,
        Background,
        Border,
        Custom,
        Stream,
        Text,
        Link,
        Behavior,
        DesignPresentation,
        DesignTheme,
        LayoutApplications,
        RemoteDisplay
    }
}
