// Stand-in for the Unity player itself: what tests and the example use to drive the engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static partial class Host
    {
        public const float FrameTime = 1f / 60f;
        static readonly List<KeyValuePair<Component, string>> s_texts = new List<KeyValuePair<Component, string>>();
        public static readonly List<string> TextLog = new List<string>();

        // Resets every part of the stand-in, then runs the game's [RuntimeInitializeOnLoadMethod] statics as a player start does.
        public static void Reset(string persistentDataPath = null)
        {
            EngineLoop.Teardown();
            Time.Reset(); Input.Reset(); PlayerPrefs.Reset(persistentDataPath); Resources.Reset(); Application.Reset(); UnityEngine.Screen.Reset();
            Debug.errors.Clear(); s_texts.Clear(); TextLog.Clear();
            SceneManager.s_builders.Clear(); SceneManager.s_buildScenes.Clear();
            foreach (Type t in typeof(Host).Assembly.GetTypes())
            {
                MethodInfo m = t.GetMethod("ResetStandIn", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                if (m != null && m.GetParameters().Length == 0) m.Invoke(null, null);
            }
            EngineLoop.Reset();
            if (persistentDataPath != null) Application.persistentDataPath = persistentDataPath;
            Assembly game;
            try { game = Assembly.Load("Assembly-CSharp"); }
            catch (System.IO.FileNotFoundException) { return; }
            foreach (Type t in game.GetTypes())
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) m.Invoke(null, null);
        }

        public static string ResourcesFolder { get { return Resources.folder; } set { Resources.folder = value; } }
        // Another folder searched after the resources folder, e.g. for story files a test writes.
        public static void AddResourcesFolder(string path) { Resources.extraFolders.Add(path); }

        public static void RegisterScene(string name, Action builder)
        {
            if (!SceneManager.s_buildScenes.Contains(name)) SceneManager.s_buildScenes.Add(name);
            SceneManager.s_builders[name] = builder;
        }
        public static void RegisterResource(string path, Object obj) { Resources.Register(path, obj); }

        // Objects made inside get Awake/OnEnable once the whole block has run, as a scene's objects do.
        public static void Build(Action build) { EngineLoop.Deferred(build); }
        public static T Build<T>(Func<T> build) { T result = default(T); EngineLoop.Deferred(() => result = build()); return result; }

        // A prefab: an object held outside every scene, never awakened; Instantiate makes live copies.
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            GameObject go = null;
            Scene? previous = EngineLoop.BuildScene;
            EngineLoop.BuildScene = EngineLoop.PrefabScene;
            try { go = new GameObject(name); build(go); }
            finally { EngineLoop.BuildScene = previous; }
            return go;
        }

        public static void LoadScene(string name) { SceneManager.LoadScene(name); Step(); }

        public static void Step(float dt = FrameTime) { EngineLoop.Step(dt); }
        public static void Frames(int count, float dt = FrameTime) { for (int i = 0; i < count; i++) Step(dt); }
        public static void Run(float seconds, float dt = FrameTime) { for (float t = 0; t < seconds - 1e-4f; t += dt) Step(dt); }
        // Gives up once maxSeconds have passed both in game time and on the clock, so that work the
        // game hands to a background thread has real time to finish.
        public static void RunUntil(Func<bool> condition, float maxSeconds = 60f, float dt = FrameTime)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (float t = 0; !condition(); t += dt)
            {
                if (t > maxSeconds)
                {
                    if (clock.Elapsed.TotalSeconds > maxSeconds) throw new TimeoutException("condition not met in " + maxSeconds + "s");
                    System.Threading.Thread.Sleep(1);
                }
                Step(dt);
            }
        }

        public static void PressKey(KeyCode key) { Input.Press(key.ToString().ToLowerInvariant()); }
        public static void ReleaseKey(KeyCode key) { Input.Release(key.ToString().ToLowerInvariant()); }
        public static void TapKey(KeyCode key) { PressKey(key); Step(); ReleaseKey(key); Step(); }
        public static void PressButton(string name) { Input.Press(name.ToLowerInvariant()); }
        public static void ReleaseButton(string name) { Input.Release(name.ToLowerInvariant()); }
        public static void SetAxis(string name, float value) { Input.SetAxis(name, value); }
        public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }

        public static IList<string> Errors => Debug.errors;
        // The materials the cameras' image effects blitted with in the last frame, in order (shaders do not run).
        public static IList<Material> RenderedMaterials => Graphics.s_blitMaterials;

        // The screen: UI text components write here when their text changes.
        public static void ShowText(Component source, string text)
        {
            int i = s_texts.FindIndex(p => ReferenceEquals(p.Key, source));
            if (i >= 0) s_texts[i] = new KeyValuePair<Component, string>(source, text);
            else s_texts.Add(new KeyValuePair<Component, string>(source, text));
            TextLog.Add(text);
        }
        public static IEnumerable<string> VisibleTexts()
        {
            return s_texts.Where(Shown).Select(p => p.Value);
        }
        static bool Shown(KeyValuePair<Component, string> p)
        {
            return Object.IsAlive(p.Key) && p.Key.gameObject.activeInHierarchy && !string.IsNullOrEmpty(p.Value)
                   && (!(p.Key is Behaviour b) || b.enabled) && !HiddenByCanvas(p.Key.transform);
        }
        public static string ScreenText() { return string.Join("\n", VisibleTexts()); }
        // What the screen shows of one text component: empty while it is hidden.
        public static string ScreenText(Component source)
        {
            return s_texts.Where(p => ReferenceEquals(p.Key, source) && Shown(p)).Select(p => p.Value).FirstOrDefault() ?? "";
        }
        static bool HiddenByCanvas(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.alpha <= 0f) return true;
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled) return true;
            }
            return false;
        }
    }
}
