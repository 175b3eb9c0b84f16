// Stand-in for the native core's slide layer: keeps which slide it shows, on which layer index, and the
// transition it came in with; renders nothing.
using System;

namespace ProPresenterCore.ProCore.Interop
{
    public partial class ProCoreInstance
    {
        public Guid SlideLayer { get; private set; }

        public int SlideLayerIndex { get; private set; }

        public string SlideLayerTransition { get; private set; }

        public double SlideLayerTransitionDuration { get; private set; }

        public void ShowSlide(Guid slideId, int layerIndex, string transition, double duration)
        {
            SlideLayer = slideId;
            SlideLayerIndex = layerIndex;
            SlideLayerTransition = transition;
            SlideLayerTransitionDuration = duration;
        }
    }
}
