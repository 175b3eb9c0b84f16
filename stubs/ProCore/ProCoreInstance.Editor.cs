// Stand-in for the native core's web renderer of HTML fills: it keeps which page it was asked to
// draw at which size, and renders nothing.
using System.Collections.Generic;

namespace ProPresenterCore.ProCore.Interop
{
    public partial class ProCoreInstance
    {
        /// <summary>The size each drawn web page was last drawn at, by its address.</summary>
        public Dictionary<string, (double Width, double Height)> WebFills { get; } = new Dictionary<string, (double Width, double Height)>();

        public void DrawWebFill(string url, double width, double height)
        {
            WebFills[url ?? string.Empty] = (width, height);
        }
    }
}
