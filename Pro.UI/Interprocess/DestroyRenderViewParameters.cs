using System;

namespace Pro.Interprocess
{
    /// <summary>Asks the renderer to stop drawing a screen into a window of this program.</summary>
    public class DestroyRenderViewParameters
    {
        public Guid ScreenID { get; set; }
    }
}
