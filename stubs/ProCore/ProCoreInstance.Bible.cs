// Stand-in for the native core's slide layer: keeps which slide it shows, on which layer index, and the
// transition it came in with, and the text each linked element of the slide shows; renders nothing.
using System;
using System.Collections.Generic;

namespace ProPresenterCore.ProCore.Interop
{
    public partial class ProCoreInstance
    {
        public Guid SlideLayer { get; private set; }

        public int SlideLayerIndex { get; private set; }

        public string SlideLayerTransition { get; private set; }

        public double SlideLayerTransitionDuration { get; private set; }

        /// <summary>The text each linked element of the slide on the slide layer shows, by element ID.</summary>
        public IReadOnlyDictionary<Guid, string> SlideLayerTexts { get; private set; } = new Dictionary<Guid, string>();

        public void SetSlideLayerTexts(IReadOnlyDictionary<Guid, string> texts)
        {
            SlideLayerTexts = texts;
        }

        public void ShowSlide(Guid slideId, int layerIndex, string transition, double duration)
        {
            SlideLayer = slideId;
            SlideLayerIndex = layerIndex;
            SlideLayerTransition = transition;
            SlideLayerTransitionDuration = duration;
        }
    }
}
