// Stand-in for Unity's engine: Time, Input (with host hooks), KeyCode, Random
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double t, realtime;
        internal static float dt, scale = 1f;

        public static float deltaTime { get { return dt; } }
        /// <summary>
        /// Gives the raw frame delta with no smoothing, unlike Unity.
        /// </summary>
        public static float smoothDeltaTime { get { return dt; } }
        public static float time { get { return (float)t; } }
        public static float realtimeSinceStartup { get { return (float)realtime; } }
        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void Reset() { t = 0; realtime = 0; dt = 0f; scale = 1f; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Menu = 319
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static bool held, downEdge;
        static Vector3 mouse;

        // host hooks
        public static void SetMouse(bool down, Vector3 screenPos)
        {
            mouse = screenPos;
            if (down && !held) downEdge = true;
            held = down;
        }

        public static void SetKeyUp(KeyCode key) { keysUp.Add(key); }

        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked, so the right and middle buttons never report, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && downEdge; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static Vector3 mousePosition { get { return mouse; } }

        internal static void EndFrame() { keysUp.Clear(); downEdge = false; }
        internal static void Reset() { EndFrame(); held = false; mouse = Vector3.zero; }
    }

    public static class Random
    {
        static int _seed;
        static System.Random rng = new System.Random(0);

        public static int seed { get { return _seed; } set { _seed = value; rng = new System.Random(value); } }

        // max exclusive, as Unity's integer Range
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        internal static void Reset() { seed = 0; }
    }
}
