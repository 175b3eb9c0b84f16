using System;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Media;

using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        /// <summary>A macro has run all its actions.</summary>
        public event Action<ProPresenterMacro> MacroTriggerCompleted;

        /// <summary>Puts the media live on its layer: live video on the video layer, audio on the music layer, images and videos on the background layer (the foreground one, the video layer, when so set).</summary>
        public void PlayMedia(MediaAction action)
        {
            var layer = action.LiveVideo != null || action.TriggerLayer == TriggerLayer.Foreground ? ProLayerIndex.Video : action.AudioMedia != null ? ProLayerIndex.Music : ProLayerIndex.Background;
            ProCore.SetLayerContent(layer, action.Media);
            ProCore.SetTimelinePlaying(layer, action.Media is ITransportMedia);
        }

        /// <summary>Puts the slide live on the slide layer.</summary>
        public void ShowSlide(SlideBase slide)
        {
            ProCore.SetLayerContent(ProLayerIndex.Slide, slide);
            ShowLinkedTexts(slide);
        }

        /// <summary>Sends a device action's MIDI command to its device.</summary>
        public void SendDeviceCommand(CommunicationAction action)
        {
            if (action.Command != null)
            {
                MidiPorts.Send(action.DeviceID, action.Command.Kind, action.Command.Channel, action.Command.Note, action.Command.Velocity);
            }
        }

        public void OnMacroTriggerCompleted(ProPresenterMacro macro) => MacroTriggerCompleted?.Invoke(macro);
    }
}
