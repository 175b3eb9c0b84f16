namespace ProPresenter.DO
{
    /// <summary>What the slide editor edits.</summary>
    public enum EditMode
    {
        // First: MainLayoutVM's ShowEditorCommand opens the editor in the mode `default`.
        Presentation,
        Slides,
        Props,
        /// <summary>
        /// Aliases share a value: a switch can't have cases for both Props and Prop, and ToString
        /// may give either name.
        /// </summary>
        Prop = Props,
        Stage,
        StageLayout = Stage,
        Mask,
        TemplateEditor,
        TextureEditor,
        DefaultTemplates = TemplateEditor,
        CCLILicence = TextureEditor,
        // The paste strategy's names of the editors' modes: which linked elements each may take.
        Text = Presentation,
        Custom = Props,
        Background = TemplateEditor,
        Border = Mask,
        Link = Stage,
        Behavior = TextureEditor,
        /// <summary>
        /// Follows Behavior (= TextureEditor, 6), so Selecting is 7, a value no member above has.
        /// </summary>
        Selecting,
        Feathering,
        Stream,
        DesignPresentation,
        DesignTheme,
        LayoutApplications,
        ElementTemplate,
        ElementLayoutTemplate,
        StageLayoutTemplate,
        LayoutEditor,
        /// <summary>Editing the slides of a presentation, as the presentation editor names it.</summary>
        Select = Presentation,

        // The slide editor's: Layer edits each shape as a whole, Edit edits a presentation's slides
        Layer = LayoutEditor + 1,
        /// <summary>
        /// Edit, Document, Text and Select all equal Presentation, which is 0.
        /// </summary>
        Edit = Presentation,
        /// <summary>The CCLI texture editor, as the text links name it.</summary>
        RemoteDisplay = TextureEditor,
        /// <summary>Editing a presentation's slides, as the slide editor names it.</summary>
        Document = Presentation
    }
}
