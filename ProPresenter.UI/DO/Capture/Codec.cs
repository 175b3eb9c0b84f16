/*
 * The codecs a capture can encode with; each Description attribute holds that codec's readable
 * name.
 */
using System.ComponentModel;

namespace ProPresenter.DO.Capture
{
    public enum Codec
    {
        [Description("ProRes 422")] ProRes422,
        [Description("ProRes LT")] ProResLT,
        [Description("ProRes 4444")] ProRes4444,
        [Description("H.264")] H264,
        [Description("H.264 (hardware)")] H264HardwareEncoder,
        [Description("H.265")] H265
    }
}
