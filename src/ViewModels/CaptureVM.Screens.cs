using System;

namespace ProPresenter.ViewModels
{
    /// <summary>The capture (recording and streaming) of a screen: what the screen configuration reads of it.</summary>
    public partial class CaptureVM
    {
        /// <summary>Whether a capture runs now.</summary>
        public bool IsLive { get; set; }

        /// <summary>The screen the capture records.</summary>
        public Guid ScreenID { get; set; }
    }
}
