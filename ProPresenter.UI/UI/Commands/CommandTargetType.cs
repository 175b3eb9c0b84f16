namespace ProPresenter.UI.Commands
{
    /// <summary>What the menu's and the text inspector's commands act on.</summary>
    public enum CommandTargetType
    {
        Document,
        Slide,
        SlideShow,
        Playlist,
        Props,
        Editor,
        TextEditor,
        ImageEditor,
        MaskEditor,
        TemplateEditor,
        Reflow,
        ReflowEditor
    }
}
