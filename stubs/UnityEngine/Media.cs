// Stand-in for Unity's engine: AudioSource/AudioClip (print instead of sound), Texture2D with PNG, GUI (draws nothing), attributes
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip() { }
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null) return;
            isPlaying = true;
            Engine.Log("sound: " + clip.name);
        }

        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) Engine.Log("sound: " + clip.name);
        }
    }

    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

    public class Texture : Object
    {
        internal int w, h;
        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public sealed class Texture2D : Texture
    {
        byte[] rgba;   // RGBA per pixel, row 0 at the bottom as in Unity

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            w = width; h = height;
            rgba = new byte[w * h * 4];
        }

        public void Apply() { }

        // the screen here is blank: the read area turns opaque black
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int rw = (int)source.width, rh = (int)source.height;
            for (int y = Math.Max(0, destY); y < Math.Min(h, destY + rh); y++)
                for (int x = Math.Max(0, destX); x < Math.Min(w, destX + rw); x++)
                {
                    int i = (y * w + x) * 4;
                    rgba[i] = 0; rgba[i + 1] = 0; rgba[i + 2] = 0; rgba[i + 3] = 255;
                }
        }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int r = 0; r < h; r++)
            {
                raw.WriteByte(0);
                raw.Write(rgba, (h - 1 - r) * w * 4, w * 4);
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] ihdr = new byte[13];
            BE(ihdr, 0, w); BE(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;   // 8 bits, RGBA
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public bool LoadImage(byte[] data)
        {
            try
            {
                if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80) return false;
                int pos = 8, width = 0, height = 0, colorType = 0;
                var idat = new MemoryStream();
                while (pos + 8 <= data.Length)
                {
                    int len = RBE(data, pos);
                    string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                    if (type == "IHDR")
                    {
                        width = RBE(data, pos + 8); height = RBE(data, pos + 12);
                        if (data[pos + 16] != 8) return false;
                        colorType = data[pos + 17];
                    }
                    else if (type == "IDAT") idat.Write(data, pos + 8, len);
                    else if (type == "IEND") break;
                    pos += 12 + len;
                }
                int bpp = colorType == 6 ? 4 : colorType == 2 ? 3 : 0;
                if (bpp == 0 || width <= 0 || height <= 0) return false;
                idat.Position = 0;
                var raw = new MemoryStream();
                using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
                byte[] px = raw.ToArray();
                int stride = width * bpp + 1;
                if (px.Length < stride * height) return false;
                byte[] result = new byte[width * height * 4];
                for (int r = 0; r < height; r++)
                {
                    if (px[r * stride] != 0) return false;   // only unfiltered rows, as EncodeToPNG writes
                    int dst = (height - 1 - r) * width * 4;
                    for (int x = 0; x < width; x++)
                    {
                        int s = r * stride + 1 + x * bpp;
                        result[dst + x * 4] = px[s];
                        result[dst + x * 4 + 1] = px[s + 1];
                        result[dst + x * 4 + 2] = px[s + 2];
                        result[dst + x * 4 + 3] = bpp == 4 ? px[s + 3] : (byte)255;
                    }
                }
                w = width; h = height; rgba = result;
                return true;
            }
            catch (Exception) { return false; }
        }

        static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static int RBE(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }

        static void Chunk(Stream s, string type, byte[] body)
        {
            byte[] head = new byte[8];
            BE(head, 0, body.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head);
            s.Write(body);
            uint crc = Crc(0xFFFFFFFFu, head, 4, 4);
            crc = Crc(crc, body, 0, body.Length) ^ 0xFFFFFFFFu;
            byte[] c = new byte[4];
            BE(c, 0, (int)crc);
            s.Write(c);
        }

        static uint[] crcTable;

        static uint Crc(uint crc, byte[] b, int off, int len)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            for (int i = off; i < off + len; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }

    public static class GUI
    {
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) { }
        public static void Label(Rect position, string text) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }
}
