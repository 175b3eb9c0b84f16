// Stand-in for the native core's capture and encoding engine and the Resi plugin it loads: a capture
// to disk writes a file (a text header naming the settings) into the stream's folder, a stream to an
// RTMP server or to Resi reports itself streaming, and each change is reported through
// ScreenCaptureStatusChanged (and ResiStatusChanged for Resi). It encodes nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Pro.SerializationInterop.RVProtoData;

namespace ProPresenterCore.ProCore.Interop
{
    public enum ProResult
    {
        NoError,
        ProResult_InvalidArgument,
        ProResult_DiskSpaceInsufficient,
        ProResult_AlreadyRunning
    }

    public enum ProScreenCaptureState
    {
        kProScreenCaptureState_Off,
        kProScreenCaptureState_Active,
        kProScreenCaptureState_Warning,
        kProScreenCaptureState_Error
    }

    /// <summary>The capture states under the names of the core's older recording interface.</summary>
    public static class ProScreenRecordingState
    {
        public const ProScreenCaptureState StateNotRecording = ProScreenCaptureState.kProScreenCaptureState_Off;
    }

    public enum ProStreamStatus
    {
        None,
        Connected,
        RemoteError,
        RemoteReconnecting,
        RemoteConnectionLost
    }

    public enum ProDiskStatus
    {
        Ok,
        Low,
        Critical
    }

    public enum ProCodec
    {
        ProRes422,
        ProResLT,
        ProRes4444,
        H264,
        H264HardwareEncoder,
        H265
    }

    public enum ProResiStatus
    {
        Stopped,
        Starting,
        Streaming,
        Stopping,
        Uploading,
        TransferComplete
    }

    public struct ProUUID
    {
        public ProUUID(Guid id)
        {
            Bytes = id.ToByteArray();
        }

        public byte[] Bytes { get; }
    }

    public class ProScreenCaptureStatus
    {
        public ProUUID StreamID { get; set; }
        public ProScreenCaptureState State { get; set; }
        public double CurrentRecordTime { get; set; }
        public ProStreamStatus StreamStatus { get; set; }
        public int DroppedFrames { get; set; }
        public double PercentDroppedFrames { get; set; }
        public double BitRate { get; set; }
        public ProDiskStatus DiskStatus { get; set; }
        public string FileName { get; set; }
    }

    public delegate void ScreenCaptureStatusChangedDelegate(ProScreenCaptureStatus status);

    public partial class ProCoreInstance
    {
        private readonly Dictionary<Guid, ProScreenCaptureStatus> _captures = new Dictionary<Guid, ProScreenCaptureStatus>();
        private readonly HashSet<Guid> _resiStreams = new HashSet<Guid>();

        public event ScreenCaptureStatusChangedDelegate ScreenCaptureStatusChanged;

        public event Action<ProResiStatus> ResiStatusChanged;

        /// <summary>Raised with the plugin's error flags when it reports an error.</summary>
        public event Action<int> ResiErrorReported;

        /// <summary>The free space a capture to disk needs to start.</summary>
        public long MinimumCaptureDiskSpace { get; set; } = 100L * 1024 * 1024;

        /// <summary>The version of the loaded Resi plugin; null when none is loaded.</summary>
        public Version ResiPluginVersion { get; private set; }

        /// <summary>The last request each capture started with.</summary>
        public Dictionary<Guid, RecordRequest> CaptureRequests { get; } = new Dictionary<Guid, RecordRequest>();

        /// <summary>What the program last showed of the running capture: elapsed time, status text and colour.</summary>
        public (TimeSpan? Elapsed, string Status, uint Color) CaptureInformation { get; set; }

        public IEnumerable<ProCodec> GetAvailableCodecs() => (ProCodec[])Enum.GetValues(typeof(ProCodec));

        public ProResult StartScreenCapture(RecordRequest request, out int errorType)
        {
            errorType = 0;
            var settings = JsonDocument.Parse(request.Stream).RootElement;
            var id = settings.GetProperty("ID").GetGuid();
            if (_captures.ContainsKey(id))
            {
                return ProResult.ProResult_AlreadyRunning;
            }
            var status = new ProScreenCaptureStatus { StreamID = new ProUUID(id), State = ProScreenCaptureState.kProScreenCaptureState_Active, FileName = string.Empty };
            var folder = settings.TryGetProperty("Location", out var location) ? location.GetString() : null;
            if (!string.IsNullOrEmpty(folder))
            {
                if (!Directory.Exists(folder))
                {
                    errorType = 2;
                    return ProResult.ProResult_InvalidArgument;
                }
                if (new DriveInfo(Path.GetFullPath(folder)).AvailableFreeSpace < MinimumCaptureDiskSpace)
                {
                    return ProResult.ProResult_DiskSpaceInsufficient;
                }
                status.FileName = Path.Combine(folder, $"Capture {DateTime.Now:yyyy-MM-dd HH-mm-ss}.mov");
                File.WriteAllText(status.FileName, "ProPresenter capture" + Environment.NewLine + request.Stream + Environment.NewLine);
            }
            var address = settings.TryGetProperty("Address", out var a) ? a.GetString() : null;
            var isResi = !string.IsNullOrEmpty(request.Resi?.DestinationGroupId) && request.Resi.DestinationGroupId != Guid.Empty.ToString();
            if (!string.IsNullOrEmpty(address) || isResi)
            {
                status.StreamStatus = ProStreamStatus.Connected;
            }
            _captures[id] = status;
            CaptureRequests[id] = request;
            if (isResi)
            {
                _resiStreams.Add(id);
                ResiStatusChanged?.Invoke(ProResiStatus.Starting);
                ResiStatusChanged?.Invoke(ProResiStatus.Streaming);
            }
            ReportScreenCaptureStatus(status);
            return ProResult.NoError;
        }

        public void StopScreenCapture(Guid id)
        {
            if (!_captures.Remove(id, out var status))
            {
                return;
            }
            status.State = ProScreenCaptureState.kProScreenCaptureState_Off;
            status.StreamStatus = ProStreamStatus.None;
            ReportScreenCaptureStatus(status);
            if (_resiStreams.Remove(id))
            {
                foreach (var step in new[] { ProResiStatus.Stopping, ProResiStatus.Uploading, ProResiStatus.TransferComplete, ProResiStatus.Stopped })
                {
                    ResiStatusChanged?.Invoke(step);
                }
            }
        }

        /// <summary>Stops only the copy on disk; the stream goes on.</summary>
        public void StopLocalScreenCapture(Guid id)
        {
            if (_captures.TryGetValue(id, out var status))
            {
                status.FileName = string.Empty;
                ReportScreenCaptureStatus(status);
            }
        }

        /// <summary>Reports the capture's status, as the engine does while it runs.</summary>
        public void ReportScreenCaptureStatus(ProScreenCaptureStatus status)
        {
            ScreenCaptureStatusChanged?.Invoke(status);
        }

        /// <summary>Loads the plugin from its folder; false when it isn't installed there.</summary>
        public bool LoadResiPlugin(string pluginFolder)
        {
            var file = Path.Combine(pluginFolder, "version.txt");
            ResiPluginVersion = File.Exists(file) && Version.TryParse(File.ReadAllText(file).Trim(), out var version) ? version : null;
            return ResiPluginVersion != null;
        }

        public void ReportResiError(int errorCode)
        {
            ResiErrorReported?.Invoke(errorCode);
        }

        public void UnloadResiPlugin()
        {
            ResiPluginVersion = null;
        }
    }
}
