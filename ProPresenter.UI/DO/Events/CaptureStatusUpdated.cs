using System;
using ProPresenter.DO.Capture;

namespace ProPresenter.DO.Events
{
    /// <summary>Tells whoever listens (the screen previews, the toolbar) how the capture goes.</summary>
    public static class CaptureStatusUpdated
    {
        public static event Action<State, string, string> Published;

        /// <param name="state">How the capture goes.</param>
        /// <param name="timeLapse">Its running time, written out.</param>
        /// <param name="statusText">Its status; null when it doesn't run.</param>
        public static void Publish(State state, string timeLapse, string statusText)
        {
            Published?.Invoke(state, timeLapse, statusText);
        }
    }
}
