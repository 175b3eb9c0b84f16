/*
 * Holds a stream's video encoding settings, each raising PropertyChanged when set; Stream turns
 * that into its Changed event. The defaults are ProRes 422 at 1920×1080, 29.97 fps, progressive,
 * 6,000,000 bits per second.
 */
using Pro.Common.Components;
using Pro.Common.Mathematics;

namespace ProPresenter.DO.Capture
{
    /// <summary>How a stream is encoded.</summary>
    public class Encoder : NotifyPropertyChangedBase
    {
        private Codec _codec = Codec.ProRes422;
        private Vector2<uint> _resolution = new Vector2<uint>(1920, 1080);
        private FrameRate _frameRate = FrameRate.FPS2997;
        private bool _isInterlaced;
        private uint _videoBitrate = 6000000;

        public Codec Codec
        {
            get => _codec;
            set => SetValue(ref _codec, value, nameof(Codec));
        }

        public Vector2<uint> Resolution
        {
            get => _resolution;
            // Also notifies VideoWidth and VideoHeight, because both are read from Resolution.
            set => SetValue(nameof(Resolution), ref _resolution, value, null, true, nameof(VideoWidth), nameof(VideoHeight));
        }

        public uint VideoWidth => Resolution.X;

        public uint VideoHeight => Resolution.Y;

        public FrameRate FrameRate
        {
            get => _frameRate;
            set => SetValue(ref _frameRate, value, nameof(FrameRate));
        }

        public bool IsInterlaced
        {
            get => _isInterlaced;
            set => SetValue(ref _isInterlaced, value, nameof(IsInterlaced));
        }

        /// <summary>Bits per second.</summary>
        public uint VideoBitrate
        {
            get => _videoBitrate;
            // The private setter leaves UpdateVideoBitRate as the only way to change the bitrate
            // from outside.
            private set => SetValue(ref _videoBitrate, value, nameof(VideoBitrate));
        }

        public void UpdateVideoBitRate(uint bitRate)
        {
            VideoBitrate = bitRate;
        }

        /// <summary>
        /// H.265 stays H.265, and every other codec, the ProRes ones included, becomes H.264.
        /// </summary>
        public Encoding ToEncoding() => Codec == Codec.H265 ? Encoding.H265 : Encoding.H264;

        /// <summary>Takes the codec of the RTMP encoding.</summary>
        public void Update(Encoding encoding)
        {
            // Anything other than H.265 sets H.264, so ToEncoding afterwards gives back the same
            // encoding.
            Codec = encoding == Encoding.H265 ? Codec.H265 : Codec.H264;
        }
    }
}
