// Host program that plays the engine's part (a stand-in for the Unity editor's scenes and prefabs): small helpers that make objects, buttons, labels and clips.
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;

namespace GameHost
{
    /// <summary>A clip for a BoneAnimation: name, length in seconds, loop flag and timed user triggers.</summary>
    public sealed class Clip
    {
        public string Name;
        public float Length;
        public bool Loop;
        public (float time, string tag)[] Triggers;

        public Clip(string name, float length, bool loop, params (float time, string tag)[] triggers)
        {
            Name = name;
            Length = length;
            Loop = loop;
            Triggers = triggers;
        }
    }

    public static class Build
    {
        /// <summary>NGUI's UI root scale: 1 world unit = 320 pixels.</summary>
        public const float UIScale = 1f / 320f;

        public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true, string tag = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.parent = parent;
            go.transform.localPosition = new Vector3(x, y, z);
            if (tag != null) go.tag = tag;
            if (!active) go.SetActive(false);
            return go;
        }

        public static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        /// <summary>A button: an object with a BoxCollider sized in pixels and a UISprite (and a UILabel when text is given).</summary>
        public static GameObject Button(string name, Transform parent, float x, float y, int w = 160, int h = 60, string text = null, bool active = true)
        {
            GameObject go = Sprite(name, parent, "btn_" + name, x, y, w, h, active).gameObject;
            go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
            if (text != null) Label(name + "Text", go.transform, text, 0, 0, w, h);
            return go;
        }

        /// <summary>A button that shows or hides a target (NGUI's UIButtonActivate).</summary>
        public static GameObject ActivateButton(string name, Transform parent, float x, float y, GameObject target, bool state, string text = null)
        {
            GameObject go = Button(name, parent, x, y, 160, 60, text);
            UIButtonActivate act = go.AddComponent<UIButtonActivate>();
            act.target = target;
            act.state = state;
            return go;
        }

        public static UILabel Label(string name, Transform parent, string text, float x, float y, int w = 200, int h = 40, bool active = true)
        {
            UILabel label = Widget<UILabel>(name, parent, x, y, w, h, active);
            label.text = text;
            return label;
        }

        public static UISprite Sprite(string name, Transform parent, string spriteName, float x, float y, int w = 100, int h = 100, bool active = true)
        {
            UISprite sprite = Widget<UISprite>(name, parent, x, y, w, h, active);
            sprite.spriteName = spriteName;
            return sprite;
        }

        static T Widget<T>(string name, Transform parent, float x, float y, int w, int h, bool active) where T : UIWidget
        {
            T widget = Obj(name, parent, x, y, 0, active).AddComponent<T>();
            widget.width = w;
            widget.height = h;
            return widget;
        }

        public static UISlider Slider(string name, Transform parent, float x, float y, float value = 1f)
        {
            GameObject go = Obj(name, parent, x, y);
            UISlider slider = go.AddComponent<UISlider>();
            slider.value = value;
            return slider;
        }

        /// <summary>A panel root: an object with NGUI's UIPanel.</summary>
        public static GameObject Panel(string name, Transform parent = null, bool active = true)
        {
            GameObject go = Obj(name, parent, 0, 0, 0, active);
            go.AddComponent<UIPanel>();
            return go;
        }

        public static Camera Camera(string name, Transform parent, float orthographicSize, float z = 0, string tag = null)
        {
            GameObject go = Obj(name, parent, 0, 0, z, true, tag);
            Camera cam = go.AddComponent<Camera>();
            cam.orthographicSize = orthographicSize;
            return cam;
        }

        /// <summary>NGUI's UI root (scale 1/320) with its camera (orthographic size 1) under it. Widgets go under the camera.</summary>
        public static Camera UIRoot()
        {
            GameObject root = Obj("UI Root");
            root.transform.localScale = new Vector3(UIScale, UIScale, UIScale);
            return Camera("UICamera", root.transform, 1f);
        }

        /// <summary>The object every scene script sits on.</summary>
        public static GameObject GameState()
        {
            return Obj("GameState", null, 0, 0, 0, true, "GameState");
        }

        public static AudioSource Audio(GameObject go, string clipName = null)
        {
            AudioSource source = go.AddComponent<AudioSource>();
            if (clipName != null) source.clip = AudioClipNamed(clipName);
            return source;
        }

        public static AudioClip AudioClipNamed(string name)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            return clip;
        }

        public static AudioClip[] AudioClips(params string[] names)
        {
            AudioClip[] clips = new AudioClip[names.Length];
            for (int i = 0; i < names.Length; i++) clips[i] = AudioClipNamed(names[i]);
            return clips;
        }

        public static BoneAnimation Anim(GameObject go, IEnumerable<Clip> clips)
        {
            BoneAnimation anim = go.AddComponent<BoneAnimation>();
            foreach (Clip c in clips) anim.AddClip(c.Name, c.Length, c.Loop, c.Triggers);
            return anim;
        }

        public static BoneAnimation Anim(GameObject go, params Clip[] clips)
        {
            return Anim(go, (IEnumerable<Clip>)clips);
        }

        /// <summary>A one-shot clip that ends with the "EndAnimation" trigger.</summary>
        public static Clip OneShot(string name, float length = 0.5f)
        {
            return new Clip(name, length, false, (length, "EndAnimation"));
        }

        public static Clip Loop(string name, float length = 1f)
        {
            return new Clip(name, length, true);
        }

        /// <summary>Eight facings share five clips: name00..name04.</summary>
        public static IEnumerable<Clip> Directions(string name, float length, bool loop, params (float time, string tag)[] triggers)
        {
            for (int i = 0; i < 5; i++) yield return new Clip(name + i.ToString("D2"), length, loop, triggers);
        }

        /// <summary>An attack clip: a hit midway, the end at the end.</summary>
        public static (float, string)[] AttackTriggers(float length)
        {
            return new (float, string)[] { (length * 0.5f, "StartAttack"), (length, "EndAttack") };
        }
    }
}
