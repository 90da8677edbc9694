// Stand-in for UnityEngine.SceneManagement: scenes are built by C# builders that the host registers by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData
    {
        public string name; public int buildIndex = -1; public bool isLoaded; public bool isPrefab;
    }

    public struct Scene
    {
        internal SceneData data;
        internal Scene(SceneData d) { data = d; }
        public string name => data?.name;
        public bool isLoaded => data != null && data.isLoaded;
        public bool IsValid() { return data != null; }
        public int buildIndex => data?.buildIndex ?? -1;
        /// <summary>
        /// Built from the name under one fixed folder, not read from the build settings as Unity
        /// does.
        /// </summary>
        public string path => data == null ? "" : "Assets/Scenes/" + data.name + ".unity";
        public int rootCount => GetRootGameObjects().Length;
        internal bool isPrefabScene => data != null && data.isPrefab;
        public GameObject[] GetRootGameObjects() { var self = this; return EngineLoop.ObjectsIn(self).Where(g => g.transform.parent == null).ToArray(); }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return data == null ? 0 : data.GetHashCode(); }
    }

    public static class SceneManager
    {
        internal static readonly List<string> s_buildScenes = new List<string>();
        internal static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static readonly List<SceneData> s_loaded = new List<SceneData>();
        static readonly List<KeyValuePair<string, object>> s_pending = new List<KeyValuePair<string, object>>();
        static SceneData s_active;

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        internal static void ResetScenes()
        {
            s_loaded.Clear(); s_pending.Clear(); s_active = null;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }
        internal static Scene CreateSceneInternal(string name, bool makeActive)
        {
            var d = new SceneData { name = name, isLoaded = true, buildIndex = s_buildScenes.IndexOf(name) };
            if (makeActive) { s_loaded.Add(d); s_active = d; }
            return new Scene(d);
        }

        public static int sceneCount => s_loaded.Count;
        public static int sceneCountInBuildSettings => s_buildScenes.Count;
        public static Scene GetActiveScene() { return new Scene(s_active); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene old = GetActiveScene();
            s_active = scene.data;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) { return new Scene(s_loaded[index]); }
        public static Scene GetSceneByName(string name) { return new Scene(s_loaded.FirstOrDefault(s => s.name == name)); }
        public static Scene GetSceneByBuildIndex(int index) { return new Scene(s_loaded.FirstOrDefault(s => s.buildIndex == index)); }
        /// <summary>
        /// A child is detached here and then moved, where Unity moves only root objects.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { go.transform.SetParent(null); go.MoveToScene(scene); }

        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(int index) { LoadScene(s_buildScenes[index], LoadSceneMode.Single); }
        public static void LoadScene(string name, LoadSceneMode mode) { Queue(name, mode, null); }
        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int index) { return LoadSceneAsync(s_buildScenes[index], LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation { progress = 0f };
            Queue(name, mode, op);
            return op;
        }
        static void Queue(string name, LoadSceneMode mode, AsyncOperation op)
        {
            if (!s_builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            s_pending.Add(new KeyValuePair<string, object>(name, new object[] { mode, op }));
        }

        public static AsyncOperation UnloadSceneAsync(string name) { return UnloadSceneAsync(GetSceneByName(name)); }
        /// <summary>
        /// Unloads at once and returns an operation already complete, where Unity unloads over
        /// later frames; it also does not refuse the last loaded scene as Unity does.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            var op = new AsyncOperation();
            Unload(scene.data);
            op.Complete();
            return op;
        }
        public static bool UnloadScene(string name) { return UnloadSceneAsync(name) != null; }

        static void Unload(SceneData d)
        {
            foreach (GameObject go in EngineLoop.ObjectsIn(new Scene(d)))
                if (go.transform.parent == null) Object.DestroyImmediate(go);
            d.isLoaded = false;
            s_loaded.Remove(d);
            if (s_active == d) s_active = s_loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(d));
        }

        // Runs queued loads at the start of the frame, loads queued while loading included.
        internal static void ProcessPending()
        {
            while (s_pending.Count > 0)
            {
                var entry = s_pending[0];
                var args = (object[])entry.Value;
                var op = (AsyncOperation)args[1];
                if (op != null && !op.allowSceneActivation) { op.progress = 0.9f; return; }
                s_pending.RemoveAt(0);
                Load(entry.Key, (LoadSceneMode)args[0]);
                op?.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData d in s_loaded.ToList()) Unload(d);
            var data = new SceneData { name = name, buildIndex = s_buildScenes.IndexOf(name), isLoaded = true };
            s_loaded.Add(data);
            var scene = new Scene(data);
            Scene? previous = EngineLoop.BuildScene;
            if (mode == LoadSceneMode.Single) s_active = data;
            EngineLoop.Deferred(() =>
            {
                EngineLoop.BuildScene = scene;
                try { s_builders[name](); }
                finally { EngineLoop.BuildScene = previous; }
            });
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < SceneManager.s_buildScenes.Count ? "Assets/Scenes/" + SceneManager.s_buildScenes[buildIndex] + ".unity" : "";
        }
        public static int GetBuildIndexByScenePath(string scenePath) { return SceneManager.s_buildScenes.IndexOf(System.IO.Path.GetFileNameWithoutExtension(scenePath)); }
    }
}
