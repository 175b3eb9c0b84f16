// Stand-in for the native core's messages layer: it keeps what each output's messages layer shows
// (the text, the template slide and the transition it came in with) and renders nothing.
using System;
using System.Collections.Generic;

namespace ProPresenterCore.ProCore.Interop
{
    public class ProMessageLayerItem
    {
        public Guid ID { get; set; }

        public string Text { get; set; }

        public Guid TemplateID { get; set; }

        public string TransitionName { get; set; }

        public double TransitionDuration { get; set; }
    }

    public partial class ProCoreInstance
    {
        private readonly Dictionary<Guid, ProMessageLayerItem> _messageLayer = new Dictionary<Guid, ProMessageLayerItem>();

        /// <summary>What the messages layer of the outputs shows now, in the order shown.</summary>
        public IReadOnlyList<ProMessageLayerItem> MessageLayer
        {
            get
            {
                lock (_messageLayer)
                {
                    return new List<ProMessageLayerItem>(_messageLayer.Values);
                }
            }
        }

        /// <summary>Puts a message on the messages layer, or changes the one shown with that ID.</summary>
        public void SetMessage(Guid id, string text, Guid templateID, string transitionName, double transitionDuration)
        {
            lock (_messageLayer)
            {
                _messageLayer[id] = new ProMessageLayerItem { ID = id, Text = text, TemplateID = templateID, TransitionName = transitionName, TransitionDuration = transitionDuration };
            }
        }

        public void RemoveMessage(Guid id)
        {
            lock (_messageLayer)
            {
                _messageLayer.Remove(id);
            }
        }
    }
}
