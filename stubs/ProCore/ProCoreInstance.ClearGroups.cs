// Stand-in for the native core's layers: it keeps what each layer of the outputs shows and whether
// its timeline plays, as its callers set them, and renders nothing.
using System.Collections.Generic;

namespace ProPresenterCore.ProCore.Interop
{
    public enum ProLayerIndex
    {
        Video,
        Background,
        Slide,
        Audio,
        RemoteAudio,
        Music,
        AudioEffects,
        Props,
        Messages,
        MediaAudio,
        Audio2,
        ProLayerGraphics1 = Background,
        ProLayerGraphics2 = Video,
        ProLayerProps1 = Audio,
        ProLayerProps2 = RemoteAudio,
        ProLayerAudio = MediaAudio,
        ProLayerError = 100,
        ProGraphics
    }

    public enum ProResourceState
    {
        Empty,
        Present,
        Triggered = Present,
        Cleared = Empty
    }

    public partial class ProCoreInstance
    {
        private readonly Dictionary<ProLayerIndex, object> _layers = new Dictionary<ProLayerIndex, object>();
        private readonly HashSet<ProLayerIndex> _playingTimelines = new HashSet<ProLayerIndex>();

        /// <summary>Shows the content on the layer.</summary>
        public void SetLayerContent(ProLayerIndex layer, object content)
        {
            lock (_layers)
            {
                _layers[layer] = content;
            }
        }

        /// <summary>What the layer shows; null when it is empty.</summary>
        public object GetLayerContent(ProLayerIndex layer)
        {
            lock (_layers)
            {
                return _layers.TryGetValue(layer, out var content) ? content : null;
            }
        }

        public ProResourceState GetLayerState(ProLayerIndex layer) => GetLayerContent(layer) == null ? ProResourceState.Empty : ProResourceState.Present;

        public void ClearLayer(ProLayerIndex layer)
        {
            lock (_layers)
            {
                _layers.Remove(layer);
            }
        }

        /// <summary>Starts or stops the timeline that drives the layer.</summary>
        public void SetTimelinePlaying(ProLayerIndex layer, bool isPlaying)
        {
            lock (_playingTimelines)
            {
                if (isPlaying)
                {
                    _playingTimelines.Add(layer);
                }
                else
                {
                    _playingTimelines.Remove(layer);
                }
            }
        }

        public bool IsTimelinePlaying(ProLayerIndex layer)
        {
            lock (_playingTimelines)
            {
                return _playingTimelines.Contains(layer);
            }
        }
    }
}
