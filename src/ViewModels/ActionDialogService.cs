using System;
using ProPresenter.Controller.Outputs.Communication;
using ProPresenter.DO.LiveVideo;

namespace ProPresenter.ViewModels
{
    /// <summary>What the action editor reaches outside itself: the devices a MIDI action sends to, and the live video setup.</summary>
    public class ActionDialogService
    {
        private readonly Action<LiveVideoInput> _openLiveVideoSetup;

        public ActionDialogService(DeviceCollection devices, Action<LiveVideoInput> openLiveVideoSetup)
        {
            Devices = devices;
            _openLiveVideoSetup = openLiveVideoSetup;
        }

        public DeviceCollection Devices { get; }

        public void OpenLiveVideoSetup(LiveVideoInput input) => _openLiveVideoSetup(input);
    }
}
