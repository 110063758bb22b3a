// Stand-in for the Unity engine (UnityEngine.Input), written for this project: Unity itself can't be had here.
// The host sets named axes and buttons (SetAxis, SetButton) and the mouse position; Down/Up hold during the first Step after a change.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> heldLastFrame = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly HashSet<string> up = new HashSet<string>();

        public static Vector3 mousePosition { get; set; }

        // host side
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetButton(string buttonName, bool pressed) { if (pressed) held.Add(buttonName); else held.Remove(buttonName); }

        // game side
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { float v = GetAxis(axisName); return v > 0f ? 1f : v < 0f ? -1f : 0f; }
        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return up.Contains(buttonName); }

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (string b in held) if (!heldLastFrame.Contains(b)) down.Add(b);
            foreach (string b in heldLastFrame) if (!held.Contains(b)) up.Add(b);
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
        }

        internal static void EndFrame() { down.Clear(); up.Clear(); }

        internal static void Reset()
        {
            axes.Clear(); held.Clear(); heldLastFrame.Clear(); down.Clear(); up.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
