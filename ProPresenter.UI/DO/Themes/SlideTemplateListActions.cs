namespace ProPresenter.DO.Themes
{
    /// <summary>The changes of a theme's slide list, as its undo steps name them.</summary>
    public enum SlideTemplateListActions
    {
        Added,
        Deleted,
        Paste,
        DragDropped
    }
}
