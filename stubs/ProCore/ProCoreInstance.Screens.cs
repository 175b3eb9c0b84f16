// Stand-in for the native core's screens and outputs: the displays attached to this machine and the
// video outputs it has (this machine's displays, see AttachedDisplays, and any a caller attaches), which screens show,
// their identify overlays, the render views of the preview, the test pattern, the audience look, the
// telestrator drawing and the slide-on-stage-only switch, all as its callers set them; renders nothing.
using System;
using System.Collections.Generic;

namespace ProPresenterCore.ProCore.Interop
{
    public enum ProScreenTarget
    {
        Audience,
        Stage
    }

    /// <summary>A display attached to this machine, or a video output (SDI, NDI, ...) it has.</summary>
    public class ProDeviceInfo
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public bool IsPrimary { get; set; }

        public bool IsOutput { get; set; }
    }

    /// <summary>A screen as the core shows it: its ID and the devices it spans.</summary>
    public class ProScreenInfo
    {
        public Guid ID { get; set; }

        public ProScreenTarget Target { get; set; }

        public IReadOnlyList<string> DeviceIDs { get; set; }
    }

    public partial class ProCoreInstance
    {
        private readonly List<ProDeviceInfo> _devices = global::ProCore.Interop.AttachedDisplays.List();
        private readonly HashSet<ProScreenTarget> _shownTargets = new HashSet<ProScreenTarget>();
        private readonly HashSet<string> _identifiedDevices = new HashSet<string>();
        private readonly Dictionary<Guid, IntPtr> _renderViews = new Dictionary<Guid, IntPtr>();

        /// <summary>Raised when a display or output comes or goes.</summary>
        public event Action DevicesChanged;

        public IReadOnlyList<ProDeviceInfo> Devices => _devices.ToArray();

        /// <summary>The screens the core was last told to show, by their devices.</summary>
        public IReadOnlyList<ProScreenInfo> Screens { get; private set; } = Array.Empty<ProScreenInfo>();

        /// <summary>Whether the screens flashed when last shown.</summary>
        public bool LastShowFlashed { get; private set; }

        public bool IdentifyScreens { get; set; }

        public bool IdentifyOutputs { get; set; }

        public bool IdentifyLook { get; set; }

        public IReadOnlyCollection<string> IdentifiedDevices => _identifiedDevices;

        public Guid PreviewScreenID { get; private set; }

        public IReadOnlyCollection<Guid> RenderViews => _renderViews.Keys;

        public object TestPattern { get; private set; }

        public object AudienceLook { get; private set; }

        public bool SlideOnStageOnly { get; private set; }

        public bool HasTelestratorDrawing { get; set; }

        public void AttachDevice(ProDeviceInfo device)
        {
            _devices.Add(device);
            DevicesChanged?.Invoke();
        }

        public void DetachDevice(string id)
        {
            _devices.RemoveAll(d => d.ID == id);
            DevicesChanged?.Invoke();
        }

        public void SetScreens(IReadOnlyList<ProScreenInfo> screens)
        {
            Screens = screens;
        }

        public void ShowScreens(ProScreenTarget target, bool flash)
        {
            _shownTargets.Add(target);
            LastShowFlashed = flash;
        }

        public void HideScreens(ProScreenTarget target)
        {
            _shownTargets.Remove(target);
        }

        public bool AreScreensShown(ProScreenTarget target) => _shownTargets.Contains(target);

        public void ShowIdentifyOverlay(string deviceID)
        {
            _identifiedDevices.Add(deviceID);
        }

        public void HideIdentifyOverlays()
        {
            _identifiedDevices.Clear();
        }

        public void CreateRenderView(Guid screenID, IntPtr handle)
        {
            _renderViews[screenID] = handle;
        }

        public void DestroyRenderView(Guid screenID)
        {
            _renderViews.Remove(screenID);
        }

        public void SetPreviewScreen(Guid screenID)
        {
            PreviewScreenID = screenID;
        }

        public void SetTestPattern(object pattern)
        {
            TestPattern = pattern;
        }

        public void SetAudienceLook(object look)
        {
            AudienceLook = look;
        }

        public void SetSlideOnStageOnly(bool slideOnStageOnly)
        {
            SlideOnStageOnly = slideOnStageOnly;
        }

        public void ClearTelestrator()
        {
            HasTelestratorDrawing = false;
        }
    }
}
