/*
 * The phases of a capture, from idle through starting, capturing, stopping.
 */
namespace ProPresenter.DO.Capture
{
    public enum CaptureStatus
    {
        NotCapturing,
        Starting,
        Capturing,
        Stopping
    }
}
