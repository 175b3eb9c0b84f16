/*
 * Flag set, so Horizontal | Vertical (3) flips both ways.
 */
using System;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    [Flags]
    public enum ElementFlipMode
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2
    }
}
