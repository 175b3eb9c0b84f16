/*
 * The frame rates a capture can use; None is the unset value 0, and each Description holds the
 * rate as text.
 */
using System.ComponentModel;

namespace ProPresenter.DO.Capture
{
    public enum FrameRate
    {
        None,
        [Description("23.98")] FPS2398,
        [Description("24")] FPS24,
        [Description("25")] FPS25,
        [Description("29.97")] FPS2997,
        [Description("30")] FPS30,
        [Description("50")] FPS50,
        [Description("59.94")] FPS5994,
        [Description("60")] FPS60
    }
}
