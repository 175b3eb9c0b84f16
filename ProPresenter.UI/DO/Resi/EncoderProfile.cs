/*
 * A mutable implementation of IEncoderProfile. Every member has a public setter, while code typed
 * as the interface can only read the settings.
 */
using System;
using Pro.Common.Mathematics;
using ProPresenter.DO.Capture;

namespace ProPresenter.DO.Resi
{
    public class EncoderProfile : IEncoderProfile
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public Vector2<uint> Resolution { get; set; }
        public FrameRate FrameRate { get; set; }
        public uint VideoBitRate { get; set; }
        public uint Gop { get; set; }
        public double SegmentSizeUs { get; set; }
        public uint VideoBufSize { get; set; }
        public uint VideoMaxRate { get; set; }
        public uint VideoMinRate { get; set; }
    }
}
