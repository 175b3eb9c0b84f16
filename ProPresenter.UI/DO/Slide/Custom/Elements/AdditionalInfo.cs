using System;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>What else is known of an element: whether its text box has a shape of its own.</summary>
    [Flags]
    public enum AdditionalInfo
    {
        None = 0,
        OverriddenGeometry = 1
    }
}
