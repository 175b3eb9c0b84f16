using System;
using System.Collections.Generic;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        private readonly HashSet<Guid> _activeCaptures = new HashSet<Guid>();

        /// <summary>The running controller, whose live state the slides' visibility links read.</summary>
        public static CoreManager Current { get; private set; }

        /// <summary>Whether the video on screen (the video layer) plays.</summary>
        public bool IsVideoPlaying => ProCore.GetTransportStatus(ProLayerIndex.Video).IsPlaying;

        /// <summary>Whether the audio bin's audio plays.</summary>
        public bool IsAudioPlaying => ProCore.GetTransportStatus(ProLayerIndex.MediaAudio).IsPlaying;

        /// <summary>Whether a capture session (to disk or a stream) runs.</summary>
        public bool IsCapturing => _activeCaptures.Count > 0;

        /// <summary>Whether a live video input is on screen.</summary>
        public bool IsLiveVideoShowing => ActiveLiveVideo != null;

        private void ConnectLiveState()
        {
            Current = this;
            ProCore.ScreenCaptureStatusChanged += status =>
            {
                var id = new Guid(status.StreamID.Bytes);
                if (status.State is ProScreenCaptureState.kProScreenCaptureState_Active or ProScreenCaptureState.kProScreenCaptureState_Warning)
                {
                    _activeCaptures.Add(id);
                }
                else
                {
                    _activeCaptures.Remove(id);
                }
            };
        }
    }
}
