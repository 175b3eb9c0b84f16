using System;

namespace ProPresenter.UI.SlideEditor
{
    /// <summary>The slide editor's inspector tabs; a set of them is the tabs an edit mode offers.</summary>
    [Flags]
    public enum InspectorTab
    {
        None = 0,
        Document = 1,
        Slide = 2,
        Shape = 4,
        Text = 8,
        Build = 16,
        Props = 32,
        Template = 64,
        StageLayout = 128,
        SlideLayout = 256
    }
}
