// Stand-in for the game's downloadable assets (not the real ones): silent WAV sounds and blank PNG
// images, made in memory, that the web API stand-in lists in api/config and serves under files/.
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace GameServerStandIn
{
    /// <summary>One file the server serves: its config group, name, extension, bytes and md5.</summary>
    public sealed class ServedFile
    {
        public string Group { get; }
        public string Name { get; }
        public string Extension { get; }
        public byte[] Bytes { get; }
        public string Md5 { get; }
        public string FileName => Name + "." + Extension;
        public string ContentType => Extension == "png" ? "image/png" : "audio/wav";

        public ServedFile(string group, string name, string extension, byte[] bytes)
        {
            Group = group;
            Name = name;
            Extension = extension;
            Bytes = bytes;
            Md5 = Convert.ToHexStringLower(MD5.HashData(bytes));
        }
    }

    public static class ServedFiles
    {
        public static readonly string[] Groups = { "AUDIO", "MUSIC", "IMAGE" };

        /// <summary>Every served file, grouped and ordered as in api/config and DownloadFile.json.</summary>
        public static readonly IReadOnlyList<ServedFile> All = Build();

        private static List<ServedFile> Build()
        {
            var files = new List<ServedFile>();
            string[] audio =
            {
                "AUDIO_BTN_CLICK", "AUDIO_PAGE", "AUDIO_UNLOCK", "AUDIO_PLACE_CARD", "AUDIO_PLAY_CARD",
                "AUDIO_BE_ACCUSED", "AUDIO_JUDGE", "AUDIO_LURE", "AUDIO_PANIC", "AUDIO_RUMOR",
                "AUDIO_SLAVE", "AUDIO_TRADE", "AUDIO_USE_GEMS", "AUDIO_POINTS_EFFECT_2",
                "AUDIO_POINTS_EFFECT_6", "AUDIO_POINTS_EFFECT_12", "AUDIO_WITCH_WIN", "AUDIO_WITCH_LOSE", "AUDIO_SHOW_Card",
            };
            byte[] shortSilence = SilentWav(4410);
            foreach (string name in audio)
                files.Add(new ServedFile("AUDIO", name, "wav", shortSilence));

            byte[] longSilence = SilentWav(44100);
            foreach (string name in new[] { "MUSIC_LOGIN", "MUSIC_LOBBY", "MUSIC_GAME" })
                files.Add(new ServedFile("MUSIC", name, "wav", longSilence));

            // The shop reads these in groups of five: four gem images, then the group's info image.
            byte[] gem = BlankPng(61, 51);
            byte[] info = BlankPng(65, 38);
            for (int group = 0; group < 2; group++)
            {
                for (int i = 1; i <= 4; i++)
                    files.Add(new ServedFile("IMAGE", $"SHOP_GEMS_{group * 4 + i:000}", "png", gem));
                files.Add(new ServedFile("IMAGE", $"SHOP_INFO_{group + 1:000}", "png", info));
            }
            return files;
        }

        /// <summary>16-bit mono 44100 Hz PCM WAV holding the given number of zero samples.</summary>
        private static byte[] SilentWav(int samples)
        {
            const int rate = 44100;
            int dataSize = samples * 2;
            using var stream = new MemoryStream();
            using var w = new BinaryWriter(stream);
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            w.Write(36 + dataSize);
            w.Write(Encoding.ASCII.GetBytes("WAVE"));
            w.Write(Encoding.ASCII.GetBytes("fmt "));
            w.Write(16);            // fmt chunk size
            w.Write((short)1);      // PCM
            w.Write((short)1);      // mono
            w.Write(rate);
            w.Write(rate * 2);      // byte rate
            w.Write((short)2);      // block align
            w.Write((short)16);     // bits per sample
            w.Write(Encoding.ASCII.GetBytes("data"));
            w.Write(dataSize);
            w.Write(new byte[dataSize]);
            w.Flush();
            return stream.ToArray();
        }

        /// <summary>Fully transparent RGBA PNG. Stored (uncompressed) deflate keeps the bytes, and so the md5, stable.</summary>
        private static byte[] BlankPng(int width, int height)
        {
            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;  // bit depth
            header[9] = 6;  // colour type RGBA; compression, filter and interlace stay 0

            // Each row is a filter byte (0) followed by width * 4 zero bytes.
            var raw = new byte[height * (1 + width * 4)];
            using var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.NoCompression, leaveOpen: true))
                zlib.Write(raw);

            using var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            var chunk = new byte[8 + data.Length + 4];
            WriteBigEndian(chunk, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            data.CopyTo(chunk, 8);
            // The CRC covers the chunk type and data, not the length.
            WriteBigEndian(chunk, 8 + data.Length, Crc32(chunk, 4, 4 + data.Length));
            png.Write(chunk);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint Crc32(byte[] data, int offset, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }
}
