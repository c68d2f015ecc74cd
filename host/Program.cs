// Host program that plays the engine's part (a stand-in for the Unity editor's scenes and prefabs): registers the scenes and prefabs, loads the first scene and runs frames on typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace GameHost
{
    /// <summary>
    /// Start registers everything and loads the boot scene, and Run then turns each typed command
    /// into engine input and frames. Commands that inject input each step exactly one frame, so the
    /// engine sees the input before the next command runs. lastMouse is shared between touch and
    /// release.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// At 30 frames a second, each Engine.Step advances about 0.0333 s.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>
        /// Release reuses this position, so the pointer lifts where it last went down. Start resets
        /// it to zero, so a release with no earlier touch lifts at (0, 0).
        /// </summary>
        static Vector3 lastMouse;

        /// <summary>Registers every scene and prefab with the engine.</summary>
        public static void Setup()
        {
            Scenes.Register();
            Prefabs.Register();
        }

        /// <summary>Setup, then the boot scene, which loads GameLogo.</summary>
        public static void Start()
        {
            // Registration must come before LoadScene, so that the boot scene and anything it
            // loads find their builders.
            Setup();
            lastMouse = Vector3.zero;
            Engine.LoadScene("GameToChange");
        }

        public static void Frame()
        {
            Engine.Step(FrameTime);
        }

        public static void Wait(float seconds)
        {
            // The wait is rounded to whole frames: 1 s gives 30 frames, while 0.01 s gives 0.3,
            // which rounds to 0 and runs nothing.
            int frames = (int)Math.Round(seconds / FrameTime);
            // The wait stops early if the game asks to quit partway through.
            for (int i = 0; i < frames && !Engine.QuitRequested; i++) Frame();
        }

        /// <summary>Reads commands one a line until the end of input, "quit" or the game quitting.</summary>
        public static void Run(TextReader input)
        {
            string line;
            // QuitRequested is checked before reading, so no further line is consumed once the
            // game quits.
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with '#' are skipped without being echoed.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Engine.Log("> " + line);
                if (!Execute(line)) break;
            }
        }

        /// <summary>Runs one command; false when it asks to stop.</summary>
        public static bool Execute(string line)
        {
            // A null separator splits on any whitespace, and RemoveEmptyEntries collapses runs of
            // it. When called from Run, the line is non-blank, so parts has at least one entry.
            string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Only the command word is lowercased. Arguments keep their case, and that matters for
            // tap, because FindButton compares names exactly.
            string cmd = parts[0].ToLowerInvariant();
            switch (cmd)
            {
                case "wait":
                    // A bad argument only logs the usage message. The method still returns true,
                    // so reading continues.
                    if (parts.Length < 2 || !TryFloat(parts[1], out float seconds)) { Engine.Log("usage: wait SECONDS"); break; }
                    Wait(seconds);
                    break;
                case "tap":
                    if (parts.Length < 2) { Engine.Log("usage: tap NAME"); break; }
                    Tap(parts[1]);
                    break;
                case "touch":
                    if (parts.Length < 3 || !TryFloat(parts[1], out float x) || !TryFloat(parts[2], out float y)) { Engine.Log("usage: touch X Y"); break; }
                    // The pointer stays pressed at (x, y) across later frames until a release
                    // command.
                    lastMouse = new Vector3(x, y, 0);
                    Input.SetMouse(true, lastMouse);
                    Frame();
                    break;
                case "release":
                    Input.SetMouse(false, lastMouse);
                    Frame();
                    break;
                case "key":
                    // Key names parse ignoring case, so "key escape" gives KeyCode.Escape. The key
                    // is sent as released, followed by one frame.
                    if (parts.Length < 2 || !Enum.TryParse(parts[1], true, out KeyCode key)) { Engine.Log("no key " + (parts.Length > 1 ? parts[1] : "")); break; }
                    Input.SetKeyUp(key);
                    Frame();
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    // "quit" is the only command that returns false, and that is what ends Run's
                    // loop.
                    return false;
                default:
                    Engine.Log("unknown command: " + cmd);
                    break;
            }
            return true;
        }

        static bool TryFloat(string s, out float value)
        {
            // Invariant culture makes "0.5" parse the same way whatever the machine's locale is.
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>Clicks the active button of that name (the newest one when several are), as NGUI would on a touch.</summary>
        public static bool Tap(string name)
        {
            GameObject button = FindButton(name);
            if (button == null)
            {
                Engine.Log("no button " + name);
                return false;
            }
            // OnClick is delivered through SendMessage, and one frame then runs so the click takes
            // effect before the next command.
            button.SendMessage("OnClick");
            Frame();
            return true;
        }

        /// <summary>
        /// Only objects that are active in the hierarchy and have an enabled BoxCollider count as
        /// buttons. Because later matches overwrite earlier ones, the last match in Engine.Objects
        /// order wins.
        /// </summary>
        public static GameObject FindButton(string name)
        {
            GameObject found = null;
            foreach (GameObject go in Engine.Objects)
            {
                if (go == null || go.name != name || !go.activeInHierarchy) continue;
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box != null && box.enabled) found = go;
            }
            return found;
        }

        // ---------------------------------------------------------------- show

        /// <summary>Prints the scene, each active object that carries something to see, and the cameras.</summary>
        public static void Show()
        {
            Engine.Log("scene " + Engine.CurrentScene);
            Camera main = Camera.main;
            List<Camera> cameras = new List<Camera>();
            Dictionary<Transform, List<Transform>> children = new Dictionary<Transform, List<Transform>>();
            List<GameObject> roots = new List<GameObject>();
            // The first pass maps every parent to its children, inactive objects included, and
            // collects the roots.
            foreach (GameObject go in Engine.Objects)
            {
                if (go == null) continue;
                Transform parent = go.transform.parent;
                if (parent == null) { roots.Add(go); continue; }
                if (!children.TryGetValue(parent, out List<Transform> list)) children[parent] = list = new List<Transform>();
                list.Add(go.transform);
            }
            // The second pass keeps only cameras that are active in the hierarchy.
            foreach (GameObject go in Engine.Objects)
            {
                if (go == null || !go.activeInHierarchy) continue;
                Camera cam = go.GetComponent<Camera>();
                if (cam != null) cameras.Add(cam);
            }
            foreach (GameObject root in roots) ShowTree(root, 0, main, children);
            foreach (Camera cam in cameras)
            {
                Rect r = cam.rect;
                Engine.Log(string.Format(CultureInfo.InvariantCulture, "camera {0} rect=({1:0.###},{2:0.###},{3:0.###},{4:0.###}) size={5:0.###}{6}",
                    cam.gameObject.name, r.x, r.y, r.width, r.height, cam.orthographicSize, cam == main ? " main" : ""));
            }
        }

        static void ShowTree(GameObject go, int depth, Camera main, Dictionary<Transform, List<Transform>> children)
        {
            // The walk only goes downward, so returning here hides an inactive object and
            // everything under it.
            if (!go.activeSelf) return;
            string text = Describe(go, main);
            if (text != null) Engine.Log(new string(' ', depth * 2) + text);
            if (!children.TryGetValue(go.transform, out List<Transform> list)) return;
            // An object with nothing to print adds no indent. For example, the result panel's
            // empty "Video" container prints nothing, so BtnVideo is printed at the container's
            // own depth.
            foreach (Transform child in list) ShowTree(child.gameObject, text != null ? depth + 1 : depth, main, children);
        }

        /// <summary>
        /// This prints at most two decimals and drops trailing zeros: 2.5 prints as "2.5" and 3 as
        /// "3".
        /// </summary>
        static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

        /// <summary>The map position and, with a main camera, the screen position.</summary>
        static void AppendPosition(StringBuilder sb, GameObject go, Camera main)
        {
            Vector3 p = go.transform.position;
            sb.Append(" pos=(").Append(F(p.x)).Append(',').Append(F(p.y)).Append(')');
            if (main != null)
            {
                // The screen position is printed only when a main camera exists.
                Vector3 s = main.WorldToScreenPoint(p);
                sb.Append(" screen=(").Append(F(s.x)).Append(',').Append(F(s.y)).Append(')');
            }
        }

        /// <summary>One line for an object, or null when it carries nothing of interest.</summary>
        static string Describe(GameObject go, Camera main)
        {
            StringBuilder sb = new StringBuilder();
            GClient client = go.GetComponent<GClient>();
            // A GClient is listed only when it is tagged "Army" or is a GEnemy.
            if (client != null && (go.tag == "Army" || client is GEnemy))
            {
                AppendPosition(sb, go, main);
                sb.Append(" hp=").Append(F(client.chp)).Append('/').Append(F(client.mhp));
                // The clip is printed only when the animation's object is active and a clip is
                // playing.
                if (client.mAnim != null && client.mAnim.gameObject.activeInHierarchy && client.mAnim.CurrentClip != null)
                    sb.Append(" anim=").Append(client.mAnim.CurrentClip);
            }
            GGoldMob bat = go.GetComponent<GGoldMob>();
            if (bat != null) AppendPosition(sb, go, main);
            GCoin coin = go.GetComponent<GCoin>();
            if (coin != null) sb.Append(" coin=").Append(coin.GetCoin());
            UILabel label = go.GetComponent<UILabel>();
            if (label != null) sb.Append(" \"").Append((label.text ?? "").Replace("\n", "\\n")).Append('"');
            UISprite sprite = go.GetComponent<UISprite>();
            // Sprites on objects named "Btn…" are not printed, since Build.Button names them
            // "btn_" plus the object name anyway.
            if (sprite != null && !go.name.StartsWith("Btn")) sb.Append(" sprite=").Append(sprite.spriteName);
            UISlider slider = go.GetComponent<UISlider>();
            if (slider != null) sb.Append(" value=").Append(F(slider.value));
            UIProgressBar bar = go.GetComponent<UIProgressBar>();
            if (bar != null) sb.Append(" value=").Append(F(bar.value));
            BoxCollider box = go.GetComponent<BoxCollider>();
            // Colliders on GClient or GGoldMob objects are hit areas, so they are not reported as
            // buttons.
            if (box != null && client == null && bat == null) sb.Append(box.enabled ? " [button]" : " [button off]");
            if (go.GetComponent<UIPanel>() != null) sb.Append(" [panel]");
            // When nothing was appended, returning null keeps the object out of the listing.
            if (sb.Length == 0) return null;
            return go.name + sb.ToString();
        }
    }

    public static class Program
    {
        /// <summary>
        /// Main runs Start, reads commands from standard input until they end or the game quits,
        /// and always returns 0.
        /// </summary>
        public static int Main(string[] args)
        {
            Host.Start();
            Host.Run(Console.In);
            return 0;
        }
    }
}
