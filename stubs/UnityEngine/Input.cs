// Stand-in for the Unity engine (UnityEngine): Time and keyboard Input driven by the runner's frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float deltaTime { get; internal set; }
        public static float time => (float)now;
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        /// <summary>
        /// Unlike Unity, where GetKey stays true while a key is held, a key here counts as down for
        /// one frame only, as with GetKeyDown.
        /// </summary>
        public static bool GetKey(KeyCode key) => down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static void PressKey(KeyCode key) => queued.Add(key);

        internal static void NextFrame()
        {
            up.Clear();
            up.UnionWith(down);
            up.ExceptWith(queued);
            down.Clear();
            down.UnionWith(queued);
            queued.Clear();
        }

        internal static void Clear()
        {
            queued.Clear();
            down.Clear();
            up.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        Minus = 45,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftAlt = 308
    }
}
