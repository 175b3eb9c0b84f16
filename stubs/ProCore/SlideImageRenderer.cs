// Stand-in for the native core's offscreen renderer (ProCore): it renders no content; each slide
// image it is asked for is a plain black PNG image of the slide's size, whatever the file's extension.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace ProPresenterCore.ProCore.Interop
{
    public static class SlideImageRenderer
    {
        /// <summary>Writes the image of a slide of the given size (in pixels) to the path.</summary>
        public static void RenderToFile(int width, int height, string path)
        {
            var raw = new byte[(width * 3 + 1) * height];
            using var data = new MemoryStream();
            using (var zlib = new ZLibStream(data, CompressionLevel.Fastest, true))
            {
                zlib.Write(raw, 0, raw.Length);
            }
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            using var file = File.Create(path);
            file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            WriteChunk(file, "IHDR", header);
            WriteChunk(file, "IDAT", data.ToArray());
            WriteChunk(file, "IEND", Array.Empty<byte>());
        }

        private static void WriteChunk(Stream stream, string type, byte[] body)
        {
            var length = new byte[4];
            WriteInt(length, 0, body.Length);
            stream.Write(length);
            var typed = new byte[4 + body.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            body.CopyTo(typed, 4);
            stream.Write(typed);
            var crc = new byte[4];
            WriteInt(crc, 0, (int)Crc32(typed));
            stream.Write(crc);
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint Crc32(byte[] bytes)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (var i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return ~crc;
        }
    }
}
