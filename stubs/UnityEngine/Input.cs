// Stand-in for the Unity engine's UnityEngine.Input, not the engine: buttons, keys and touches set by the host
// (EngineHost.PressButton/PressKey/SetTouches) hold for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Input
    {
        internal static HashSet<string> s_PendingButtons = new HashSet<string>();
        internal static HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        internal static Touch[] s_PendingTouches = new Touch[0];
        static HashSet<string> s_Buttons = new HashSet<string>();
        static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];

        /// <summary>
        /// A button name that is not set up just reads as false here, while Unity throws an
        /// ArgumentException for it.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => s_Buttons.Contains(buttonName);

        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);

        public static int touchCount => s_Touches.Length;

        public static Touch GetTouch(int index) => s_Touches[index];

        internal static void BeginFrame()
        {
            s_Buttons = s_PendingButtons;
            s_Keys = s_PendingKeys;
            s_Touches = s_PendingTouches;
            s_PendingButtons = new HashSet<string>();
            s_PendingKeys = new HashSet<KeyCode>();
            s_PendingTouches = new Touch[0];
        }

        internal static void EndFrame()
        {
            s_Buttons = new HashSet<string>();
            s_Keys = new HashSet<KeyCode>();
            s_Touches = new Touch[0];
        }

        internal static void Reset()
        {
            EndFrame();
            BeginFrame();
            EndFrame();
        }
    }
}
