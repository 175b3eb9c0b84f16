using System.Linq;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.ClearGroups;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        /// <summary>Whether the presentation was last cleared so that its next trigger goes on to the following slide.</summary>
        public bool NextSlideAfterClear { get; private set; }

        /// <summary>Clears the layers the group names and stops the timelines it names.</summary>
        public void TriggerClearGroup(ClearGroup clearGroup)
        {
            foreach (var target in clearGroup.ClearTargets)
            {
                ClearLayer(target);
            }
            foreach (var destination in clearGroup.TimelineTargets)
            {
                ProCore.SetTimelinePlaying(TimelineLayer(destination), false);
            }
            if (clearGroup.ClearTargets.Contains(ClearType.Presentation))
            {
                NextSlideAfterClear = clearGroup.ClearNextSlide;
            }
        }

        /// <summary>Clears one layer of the outputs.</summary>
        public void ClearLayer(ClearType layer)
        {
            ProCore.ClearLayer(LayerIndex(layer));
            if (layer == ClearType.Announcements)
            {
                ProCore.ClearLayer(ProLayerIndex.RemoteAudio);
            }
            // The audio bin plays its tracks and sound effects on layers of their own.
            if (layer == ClearType.Audio || layer == ClearType.AudioEffects)
            {
                ProCore.ClearLayer(layer == ClearType.Audio ? ProLayerIndex.MediaAudio : ProLayerIndex.Audio2);
            }
            OnLayerCleared(layer);
        }

        /// <summary>The core's layer of a clear target (the announcement layer is the core's audio layer).</summary>
        public static ProLayerIndex LayerIndex(ClearType layer)
        {
            switch (layer)
            {
                case ClearType.Audio:
                    return ProLayerIndex.Music;
                case ClearType.AudioEffects:
                    return ProLayerIndex.AudioEffects;
                case ClearType.Messages:
                    return ProLayerIndex.Messages;
                case ClearType.Prop:
                    return ProLayerIndex.Props;
                case ClearType.Announcements:
                    return ProLayerIndex.Audio;
                case ClearType.Presentation:
                    return ProLayerIndex.Slide;
                case ClearType.PresentationMedia:
                    return ProLayerIndex.Background;
                default:
                    return ProLayerIndex.Video;
            }
        }

        /// <summary>The core's layer whose timeline plays the destination's presentation.</summary>
        public static ProLayerIndex TimelineLayer(OutputDestination destination) => destination == OutputDestination.Announcements ? ProLayerIndex.Audio : ProLayerIndex.Slide;
    }
}
