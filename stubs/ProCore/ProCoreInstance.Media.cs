// Stand-in for the native core's media engine and renderer for visual media: it puts media on a layer,
// keeps its play state and position (moved on with the clock, as for audio), and lets callers play,
// pause and seek. It reads what it can of a file: its size, an MP4/MOV's or WAV's length, an MP4/MOV's frame
// rate, a PNG's size.
// It renders nothing and makes no thumbnails.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace ProPresenterCore.ProCore.Interop.Triggering.Types
{
    public enum MediaStatus
    {
        Stopped,
        Playing
    }
}

namespace ProPresenterCore.ProCore.Interop
{
    /// <summary>What the media engine read of a file.</summary>
    public class ProMediaFileInfo
    {
        public long Size { get; set; }

        public double Duration { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public double Fps { get; set; }
    }

    public partial class ProCoreInstance
    {
        /// <summary>Shows the content on the address's layer and plays the file from its start (its length as the file tells).</summary>
        public void PlayMedia(ResourceAddress address, object content, string path)
        {
            lock (_audio)
            {
                _audio.RemoveAll(a => a.Address.Layer == address.Layer);
                _audio.Add(new AudioPlayback { Address = address, Path = path, Duration = GetMediaInfo(path).Duration, IsPlaying = true });
                StartClock();
            }
            SetLayerContent(address.Layer, content);
            SetTimelinePlaying(address.Layer, true);
            Raise(address);
        }

        /// <summary>Takes what plays off the layer.</summary>
        public void StopMedia(ProLayerIndex layer)
        {
            ResourceAddress address;
            lock (_audio)
            {
                address = _audio.FirstOrDefault(a => a.Address.Layer == layer)?.Address;
                _audio.RemoveAll(a => a.Address.Layer == layer);
            }
            ClearLayer(layer);
            SetTimelinePlaying(layer, false);
            if (address != null)
            {
                TransportStatusChanged?.Invoke(address, new ProTransportStatus());
            }
        }

        /// <summary>Plays or pauses what is on the layer.</summary>
        public void SetPlaying(ProLayerIndex layer, bool isPlaying)
        {
            Update(layer, p =>
            {
                p.IsPlaying = isPlaying && (p.Duration <= 0 || p.Position < p.Duration);
                p.Ended = false;
                if (p.IsPlaying)
                {
                    StartClock();
                }
            });
            SetTimelinePlaying(layer, isPlaying);
        }

        /// <summary>Moves what is on the layer to the time in seconds (kept within its length).</summary>
        public void SetPosition(ProLayerIndex layer, double seconds)
        {
            Update(layer, p =>
            {
                p.Position = Math.Max(0, p.Duration > 0 ? Math.Min(p.Duration, seconds) : seconds);
                p.Ended = false;
            });
        }

        /// <summary>The play state of what is on the layer.</summary>
        public ProTransportStatus GetTransportStatus(ProLayerIndex layer)
        {
            lock (_audio)
            {
                return _audio.FirstOrDefault(a => a.Address.Layer == layer)?.Status ?? new ProTransportStatus();
            }
        }

        public static ProMediaFileInfo GetMediaInfo(string path)
        {
            var info = new ProMediaFileInfo();
            if (!File.Exists(path))
            {
                return info;
            }
            info.Size = new FileInfo(path).Length;
            info.Duration = ProMediaInfo.GetDuration(path);
            try
            {
                using var reader = new BinaryReader(File.OpenRead(path));
                var head = reader.ReadBytes(24);
                if (head.Length == 24 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
                {
                    info.Width = BigEndian(head, 16);
                    info.Height = BigEndian(head, 20);
                }
                else if (head.Length >= 8 && Encoding.ASCII.GetString(head, 4, 4) == "ftyp")
                {
                    info.Duration = Mp4Duration(reader.BaseStream);
                    info.Fps = Mp4FrameRate(reader, 0, reader.BaseStream.Length, null);
                }
            }
            catch (IOException)
            {
            }
            return info;
        }

        /// <summary>The length an MP4/MOV's movie header (moov/mvhd) gives.</summary>
        private static double Mp4Duration(Stream stream)
        {
            var reader = new BinaryReader(stream);
            stream.Position = 0;
            var end = stream.Length;
            while (stream.Position + 8 <= end)
            {
                var start = stream.Position;
                var box = reader.ReadBytes(8);
                if (box.Length < 8)
                {
                    break;
                }
                long size = BigEndian(box, 0);
                var type = Encoding.ASCII.GetString(box, 4, 4);
                if (type == "moov")
                {
                    end = start + size;
                    continue;
                }
                if (type == "mvhd")
                {
                    if (stream.Position + 20 > stream.Length)
                    {
                        break;
                    }
                    var version = reader.ReadByte();
                    reader.ReadBytes(version == 1 ? 19 : 11);
                    var scale = BigEndian(reader.ReadBytes(4), 0);
                    var duration = version == 1 ? ((long)BigEndian(reader.ReadBytes(4), 0) << 32) | (uint)BigEndian(reader.ReadBytes(4), 0) : (uint)BigEndian(reader.ReadBytes(4), 0);
                    return scale > 0 ? (double)duration / scale : 0;
                }
                if (size < 8)
                {
                    break;
                }
                stream.Position = start + size;
            }
            return 0;
        }

        /// <summary>
        /// The frame rate of an MP4/MOV's video track (the trak whose hdlr says "vide"): its frames (stbl/stts) per
        /// second of its time scale (mdhd); 0 when it has none. Track gathers what was read of the track so far:
        /// its time scale, frames, their length in ticks, and 1 when it is video.
        /// </summary>
        private static double Mp4FrameRate(BinaryReader reader, long start, long end, double[] track)
        {
            var stream = reader.BaseStream;
            for (var at = start; at + 8 <= end;)
            {
                stream.Position = at;
                var box = reader.ReadBytes(8);
                long size = (uint)BigEndian(box, 0);
                if (size < 8 || at + size > stream.Length)
                {
                    break;
                }
                switch (Encoding.ASCII.GetString(box, 4, 4))
                {
                    case "moov":
                    case "mdia":
                    case "minf":
                    case "stbl":
                        var rate = Mp4FrameRate(reader, at + 8, at + size, track);
                        if (rate > 0)
                        {
                            return rate;
                        }
                        break;
                    case "trak":
                        var read = new double[4];
                        Mp4FrameRate(reader, at + 8, at + size, read);
                        if (read[3] == 1 && read[2] > 0)
                        {
                            return read[0] * read[1] / read[2];
                        }
                        break;
                    case "mdhd" when track != null:
                        reader.ReadBytes(reader.ReadByte() == 1 ? 19 : 11);
                        track[0] = (uint)BigEndian(reader.ReadBytes(4), 0);
                        break;
                    case "hdlr" when track != null:
                        reader.ReadBytes(8);
                        track[3] = Encoding.ASCII.GetString(reader.ReadBytes(4)) == "vide" ? 1 : 0;
                        break;
                    case "stts" when track != null:
                        reader.ReadBytes(4);
                        for (var entries = BigEndian(reader.ReadBytes(4), 0); entries > 0 && stream.Position + 8 <= at + size; entries--)
                        {
                            var frames = (uint)BigEndian(reader.ReadBytes(4), 0);
                            track[1] += frames;
                            track[2] += frames * (double)(uint)BigEndian(reader.ReadBytes(4), 0);
                        }
                        break;
                }
                at += size;
            }
            return 0;
        }

        private static int BigEndian(byte[] bytes, int offset) => (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];

        private void Update(ProLayerIndex layer, Action<AudioPlayback> change)
        {
            AudioPlayback playback;
            lock (_audio)
            {
                playback = _audio.FirstOrDefault(a => a.Address.Layer == layer);
                if (playback == null)
                {
                    return;
                }
                change(playback);
            }
            TransportStatusChanged?.Invoke(playback.Address, playback.Status);
        }

        private void StartClock()
        {
            _context = System.Threading.SynchronizationContext.Current;
            _clock.Restart();
            _timer ??= new System.Threading.Timer(_ => Tick(), null, 250, 250);
        }
    }
}
