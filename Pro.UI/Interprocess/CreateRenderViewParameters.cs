using System;

namespace Pro.Interprocess
{
    /// <summary>Asks the renderer to draw a screen into a window of this program (the preview).</summary>
    public class CreateRenderViewParameters
    {
        public Guid ScreenID { get; set; }

        /// <summary>The native window the renderer draws into.</summary>
        public IntPtr Handle { get; set; }
    }
}
