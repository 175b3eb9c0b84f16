// Stand-in for the native core's props layer: keeps which props each output shows and the transition
// last used on that layer; renders nothing.
using System;
using System.Collections.Generic;

namespace ProPresenterCore.ProCore.Interop
{
    public partial class ProCoreInstance
    {
        private readonly List<Guid> _propsLayer = new List<Guid>();

        /// <summary>The props the props layer shows, bottom first.</summary>
        public IReadOnlyList<Guid> PropsLayer => _propsLayer;

        public string PropsLayerTransition { get; private set; }

        public double PropsLayerTransitionDuration { get; private set; }

        public void ShowProp(Guid propId, string transition, double duration)
        {
            _propsLayer.Remove(propId);
            _propsLayer.Add(propId);
            PropsLayerTransition = transition;
            PropsLayerTransitionDuration = duration;
        }

        public void HideProp(Guid propId, string transition, double duration)
        {
            _propsLayer.Remove(propId);
            PropsLayerTransition = transition;
            PropsLayerTransitionDuration = duration;
        }
    }
}
