// Stand-in for Unity's engine: AudioSource/AudioClip (print instead of sound), Texture2D (EncodeToPNG gives width, height and raw pixels, not a PNG; LoadImage reads them back), GUI (draws nothing), attributes
using System;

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
            // isPlaying stays true until Pause or Stop, unlike Unity, where it turns false once a
            // non-looping clip has finished.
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
            // format and mipmap are ignored and every texture keeps four bytes per pixel, unlike
            // Unity, where RGB24 stores three.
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
            byte[] data = new byte[8 + rgba.Length];
            BitConverter.GetBytes(w).CopyTo(data, 0);
            BitConverter.GetBytes(h).CopyTo(data, 4);
            rgba.CopyTo(data, 8);
            return data;
        }

        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 8) return false;
            int width = BitConverter.ToInt32(data, 0), height = BitConverter.ToInt32(data, 4);
            if (width <= 0 || height <= 0 || data.Length - 8 != (long)width * height * 4) return false;
            w = width; h = height; rgba = data[8..];
            return true;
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
