/*
 * Gives read-only access to an encoder profile's settings. ResiController fetches these from the
 * web client in RefreshDestinationGroups and exposes them as EncoderProfiles, and EncoderProfile
 * is the settable implementation.
 */
using System;
using Pro.Common.Mathematics;
using ProPresenter.DO.Capture;

namespace ProPresenter.DO.Resi
{
    /// <summary>A Resi encoder profile: the encoding a Resi stream uses.</summary>
    public interface IEncoderProfile
    {
        Guid ID { get; }

        string Name { get; }

        Vector2<uint> Resolution { get; }

        FrameRate FrameRate { get; }

        uint VideoBitRate { get; }

        uint Gop { get; }

        double SegmentSizeUs { get; }

        uint VideoBufSize { get; }

        uint VideoMaxRate { get; }

        uint VideoMinRate { get; }
    }
}
