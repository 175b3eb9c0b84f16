/*
 * The values are distinct powers of two, so several errors combine in one value, and None (0)
 * means no error. For example, 64 | 128 = 192 holds DESTINATION_GROUP_IN_USE and
 * NONSTREAMING_BANDWIDTH.
 */
using System;

namespace ProPresenter.DO.Resi
{
    /// <summary>The errors the Resi plugin reports.</summary>
    [Flags]
    public enum ErrorCode
    {
        None = 0,
        CENTRAL_STREAM_STARTED = 1,
        FOLDER_STREAM_STARTED = 2,
        UNKNOWN_START_EVENT = 4,
        CENTRAL_STREAM_STOPPED = 8,
        FOLDER_STREAM_STOPPED = 16,
        UNKNOWN_STOP_EVENT = 32,
        DESTINATION_GROUP_IN_USE = 64,
        NONSTREAMING_BANDWIDTH = 128,
        SERVICE_BLOCKED = 256,
        UNKNOWN_ERROR = 512
    }
}
