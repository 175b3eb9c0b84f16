/*
 * Converts the native core's capture state, stream status, disk status and codec values into the
 * program's own enums. It also narrows a list of codecs to those a destination type accepts. The
 * state is matched member by member, and the other three are cast through their integer value.
 */
using System.Collections.Generic;
using System.Linq;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.DO.Capture
{
    /// <summary>The native core's capture values as the program's own.</summary>
    public static class CaptureExtensions
    {
        /// <summary>
        /// Every native state other than the three named here becomes Idle.
        /// </summary>
        public static State ToState(this ProScreenCaptureState state) => state switch
        {
            ProScreenCaptureState.kProScreenCaptureState_Active => State.Good,
            ProScreenCaptureState.kProScreenCaptureState_Warning => State.Warning,
            ProScreenCaptureState.kProScreenCaptureState_Error => State.Error,
            _ => State.Idle
        };

        /// <summary>
        /// A cast through int gives the StreamStatus member with the same number, so the two enums
        /// must keep their members in step; a number with no matching member still casts, to an
        /// unnamed value.
        /// </summary>
        public static StreamStatus ToStatus(this ProStreamStatus status) => (StreamStatus)(int)status;

        public static DiskStatus ToStatus(this ProDiskStatus status) => (DiskStatus)(int)status;

        public static Codec ToCodec(this ProCodec codec) => (Codec)(int)codec;

        /// <summary>The codecs a destination takes: any for disk, H.264 and H.265 for RTMP, H.264 for Resi.</summary>
        public static IEnumerable<Codec> AvailableFor(this IEnumerable<Codec> codecs, DestinationType destination) => destination switch
        {
            DestinationType.RTMP => codecs.Where(c => c == Codec.H264 || c == Codec.H265),
            DestinationType.Resi => codecs.Where(c => c == Codec.H264 || c == Codec.H264HardwareEncoder),
            _ => codecs
        };
    }
}
