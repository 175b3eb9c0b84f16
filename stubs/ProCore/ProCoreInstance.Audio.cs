// Stand-in for the native core's audio playback (the media engine): it keeps which file plays where,
// its position and whether it plays, moves the position on with the clock, and says when a track
// reaches its end. It reads a track's length from its file (WAV headers; a track of unknown length
// plays until stopped); it outputs no sound.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace ProPresenterCore.ProCore.Interop
{
    /// <summary>Where a resource plays: a layer, and the slot on it (the media action's ID).</summary>
    public class ResourceAddress
    {
        public ResourceAddress(ProLayerIndex layer, Guid slot)
        {
            Layer = layer;
            Slot = slot;
        }

        public ProLayerIndex Layer { get; }

        public Guid Slot { get; }
    }

    /// <summary>The play state of a resource.</summary>
    public class ProTransportStatus
    {
        public bool IsPlaying { get; set; }

        public double Position { get; set; }

        public double Duration { get; set; }

        /// <summary>Whether it stopped because it reached its end.</summary>
        public bool IsAtEnd { get; set; }

        public double TimeElapsed => Position;

        public double TimeRemaining => Math.Max(0, Duration - Position);

        /// <summary>Frames per second; 0 where the engine doesn't know.</summary>
        public double Fps { get; set; }
    }

    /// <summary>What the media engine reads of a file.</summary>
    public static class ProMediaInfo
    {
        /// <summary>The length in seconds of a WAV file; 0 when it can't be read.</summary>
        public static double GetDuration(string path)
        {
            try
            {
                using var reader = new BinaryReader(File.OpenRead(path));
                if (new string(reader.ReadChars(4)) != "RIFF")
                {
                    return 0;
                }
                reader.ReadInt32();
                reader.ReadChars(4);
                var byteRate = 0;
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    var id = new string(reader.ReadChars(4));
                    var size = reader.ReadInt32();
                    if (id == "fmt ")
                    {
                        reader.ReadInt16();
                        reader.ReadInt16();
                        reader.ReadInt32();
                        byteRate = reader.ReadInt32();
                        reader.BaseStream.Seek(size - 12, SeekOrigin.Current);
                    }
                    else if (id == "data")
                    {
                        return byteRate > 0 ? (double)size / byteRate : 0;
                    }
                    else
                    {
                        reader.BaseStream.Seek(size, SeekOrigin.Current);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return 0;
        }
    }

    public partial class ProCoreInstance
    {
        private readonly List<AudioPlayback> _audio = new List<AudioPlayback>();
        private readonly Stopwatch _clock = new Stopwatch();
        private Timer _timer;
        private SynchronizationContext _context;

        /// <summary>Raised when a resource starts, stops or reaches its end.</summary>
        public event Action<ResourceAddress, ProTransportStatus> TransportStatusChanged;

        /// <summary>The fade used by the last audio started.</summary>
        public double AudioFadeDuration { get; private set; }

        /// <summary>Plays the file at the address; on the media audio layer it takes the place of what played there.</summary>
        public void PlayAudio(ResourceAddress address, string path, double fadeDuration)
        {
            lock (_audio)
            {
                _audio.RemoveAll(a => a.Address.Layer == address.Layer && (address.Layer == ProLayerIndex.MediaAudio || a.Address.Slot == address.Slot));
                _audio.Add(new AudioPlayback { Address = address, Path = path, Duration = ProMediaInfo.GetDuration(path), IsPlaying = true });
                AudioFadeDuration = fadeDuration;
                _context = SynchronizationContext.Current;
                _clock.Restart();
                _timer ??= new Timer(_ => Tick(), null, 250, 250);
            }
            SetLayerContent(address.Layer, path);
            SetTimelinePlaying(address.Layer, true);
            Raise(address);
        }

        /// <summary>Stops the resource and takes it off its layer.</summary>
        public void StopAudio(ResourceAddress address)
        {
            lock (_audio)
            {
                _audio.RemoveAll(a => a.Address.Layer == address.Layer && a.Address.Slot == address.Slot);
                if (!_audio.Any(a => a.Address.Layer == address.Layer))
                {
                    ClearLayer(address.Layer);
                    SetTimelinePlaying(address.Layer, false);
                }
            }
            TransportStatusChanged?.Invoke(address, new ProTransportStatus());
        }

        public ProTransportStatus GetTransportStatus(ResourceAddress address)
        {
            lock (_audio)
            {
                var playback = Find(address);
                return playback == null ? new ProTransportStatus() : playback.Status;
            }
        }

        /// <summary>Moves the clock of what plays on by the seconds and tells where each is; what reaches its end stops there.</summary>
        public void AdvanceAudio(double seconds)
        {
            List<AudioPlayback> moved;
            lock (_audio)
            {
                moved = _audio.Where(a => a.IsPlaying).OrderBy(a => a.Address.Layer == ProLayerIndex.MediaAudio).ToList();
                foreach (var playback in moved)
                {
                    playback.Position = playback.Duration > 0 ? Math.Min(playback.Duration, playback.Position + seconds) : playback.Position + seconds;
                    playback.IsPlaying = playback.Duration <= 0 || playback.Position < playback.Duration;
                    playback.Ended = !playback.IsPlaying;
                }
            }
            foreach (var playback in moved)
            {
                if (!playback.IsPlaying)
                {
                    SetTimelinePlaying(playback.Address.Layer, false);
                }
                TransportStatusChanged?.Invoke(playback.Address, playback.Status);
            }
        }

        private void Tick()
        {
            double elapsed;
            lock (_audio)
            {
                elapsed = _clock.Elapsed.TotalSeconds;
                _clock.Restart();
                if (!_audio.Any(a => a.IsPlaying))
                {
                    _timer?.Dispose();
                    _timer = null;
                    return;
                }
            }
            if (_context != null)
            {
                _context.Post(_ => AdvanceAudio(elapsed), null);
            }
            else
            {
                AdvanceAudio(elapsed);
            }
        }

        private AudioPlayback Find(ResourceAddress address) => _audio.FirstOrDefault(a => a.Address.Layer == address.Layer && a.Address.Slot == address.Slot);

        private void Raise(ResourceAddress address)
        {
            TransportStatusChanged?.Invoke(address, GetTransportStatus(address));
        }

        private class AudioPlayback
        {
            public ResourceAddress Address;
            public string Path;
            public double Duration;
            public double Position;
            public bool IsPlaying;
            public bool Ended;

            public ProTransportStatus Status => new ProTransportStatus { IsPlaying = IsPlaying, Position = Position, Duration = Duration, IsAtEnd = Ended };
        }
    }
}
