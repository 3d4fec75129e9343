// Stand-in for the part the Unity engine itself plays as host (not the engine, and never called by the program's
// scripts): run frames, clear the scene, make prefabs, press buttons/keys, set touches and application focus.
// The drag and pointer part is in its own file. Documented in stubs/README.md.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        // One frame: Time advances by deltaTime (times Time.timeScale), Start for scripts new to the frame, Update,
        // due Invoke timers, due coroutines, LateUpdate, then the Destroy calls that are due.
        public static void RunFrame(float deltaTime = 1f / 60) => EngineLoop.RunFrame(deltaTime);

        public static void RunFrames(int count, float deltaTime = 1f / 60)
        {
            for (int i = 0; i < count; i++) EngineLoop.RunFrame(deltaTime);
        }

        // Frames of deltaTime until at least `seconds` have passed.
        public static void RunFor(float seconds, float deltaTime = 1f / 60)
        {
            if (deltaTime <= 0f) throw new System.ArgumentOutOfRangeException(nameof(deltaTime), "must be > 0");
            double end = Time.s_UnscaledTime + seconds - 1e-6;
            while (Time.s_UnscaledTime < end) EngineLoop.RunFrame(deltaTime);
        }

        // Destroys every object (scripts get OnDisable/OnDestroy), then resets Time, Input and the quality level.
        public static void ClearScene() => EngineLoop.Clear();

        // An object outside the scene (a template for Instantiate); with a parent, a child of that (prefab) object.
        // Scripts on prefab objects do not run and the Find calls do not see them; their clones are scene objects.
        public static GameObject CreatePrefab(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent == null) go.m_IsPrefabRoot = true;
            else go.transform.SetParent(parent, false);
            return go;
        }

        // Input.GetButtonDown(name) is true during the next frame only.
        public static void PressButton(string name) => Input.s_PendingButtons.Add(name);

        // Input.GetKeyDown(key) is true during the next frame only.
        public static void PressKey(KeyCode key) => Input.s_PendingKeys.Add(key);

        // Input.touchCount/GetTouch give these touches during the next frame only.
        public static void SetTouches(params Touch[] touches) => Input.s_PendingTouches = touches ?? new Touch[0];

        // Sends OnApplicationFocus(focused) to the enabled scripts now.
        public static void SetFocus(bool focused) => EngineLoop.SetFocus(focused);
    }
}
