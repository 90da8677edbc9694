// Stand-in for the Unity player loop: object registry, lifecycle calls, frames, coroutines, invokes, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        internal class Invocation
        {
            public readonly string method; public float due; public readonly float repeat;
            public Invocation(string m, float d, float r) { method = m; due = d; repeat = r; }
        }

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_toDestroy = new List<KeyValuePair<Object, float>>();
        static List<MonoBehaviour> s_deferred;
        internal static bool Building => s_deferred != null;
        internal static Scene DontDestroyScene, PrefabScene;
        internal static Scene? BuildScene;
        internal static Scene SceneForNewObjects => BuildScene ?? SceneManager.GetActiveScene();
        // Per-frame hooks of engine modules (physics, navigation, animation...): registered once, kept across resets.
        static event Action PhysicsStep, UpdateStep, FrameEnd;

        // Ends the play session as leaving play mode does: every object gets OnDisable and OnDestroy.
        internal static void Teardown()
        {
            s_deferred = null;
            foreach (GameObject go in s_objects.ToList())
                if (Object.IsAlive(go) && go.transform.parent == null) go.DestroyNow();
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_objects.ToList())
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
            }
            s_objects.Clear(); s_behaviours.Clear(); s_toDestroy.Clear(); s_deferred = null;
            SceneManager.ResetScenes();
            DontDestroyScene = SceneManager.CreateSceneInternal("DontDestroyOnLoad", false);
            PrefabScene = SceneManager.CreateSceneInternal("Prefabs", false);
            PrefabScene.data.isPrefab = true;
            BuildScene = null;
            SceneManager.CreateSceneInternal("Untitled", true);
        }

        internal static void AddPhysicsStep(Action a) { PhysicsStep += a; }
        internal static void AddUpdateStep(Action a) { UpdateStep += a; }
        internal static void AddFrameEnd(Action a) { FrameEnd += a; }

        internal static void Register(GameObject go) { s_objects.Add(go); }
        internal static void Unregister(GameObject go) { s_objects.Remove(go); }
        internal static void RootRemoved(GameObject go) { }
        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            return s_objects.Where(g => !g.m_destroyed && !g.scene.isPrefabScene && g.scene.isLoaded).ToList();
        }
        internal static IEnumerable<GameObject> ObjectsIn(Scene s) { return s_objects.Where(g => !g.m_destroyed && g.scene == s).ToList(); }

        // Objects created inside Deferred() get Awake/OnEnable once the whole block has run, as a loaded scene does.
        internal static void Deferred(Action build)
        {
            bool outer = s_deferred == null;
            if (outer) s_deferred = new List<MonoBehaviour>();
            try { build(); }
            finally
            {
                if (outer)
                {
                    List<MonoBehaviour> list = s_deferred;
                    s_deferred = null;
                    foreach (MonoBehaviour mb in list)
                        if (Object.IsAlive(mb) && mb.gameObject.activeInHierarchy) Activate(mb);
                }
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            s_behaviours.Add(mb);
            if (s_deferred != null) { s_deferred.Add(mb); return; }
            if (mb.gameObject.activeInHierarchy) Activate(mb);
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (s_deferred != null && s_deferred.Contains(mb)) return;
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Messages.Call(mb, "Awake", null);
                if (!Object.IsAlive(mb) || !mb.gameObject.activeInHierarchy) return;
            }
            Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (!mb.m_awoken) { Activate(mb); return; }
            if (mb.enabled && !mb.m_onEnabled)
            {
                mb.m_onEnabled = true;
                Messages.Call(mb, "OnEnable", null);
            }
        }

        internal static void Disable(MonoBehaviour mb, bool wasActive, bool destroying)
        {
            if (mb.m_onEnabled)
            {
                mb.m_onEnabled = false;
                Messages.Call(mb, "OnDisable", null);
            }
            if (destroying || !mb.gameObject.activeInHierarchy) mb.StopAllCoroutines();
            if (destroying)
            {
                if (mb.m_awoken) Messages.Call(mb, "OnDestroy", null);
                mb.m_invokes.Clear();
                s_behaviours.Remove(mb);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return s_behaviours.Where(b => Object.IsAlive(b) && b.m_onEnabled && b.enabled && b.gameObject.activeInHierarchy).ToList();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            owner.m_coroutines.Add(co);
            co.Advance();
            return co;
        }

        static void RunCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToList())
            {
                if (!Object.IsAlive(mb)) continue;
                foreach (Coroutine co in mb.m_coroutines.ToList())
                {
                    if (!co.m_stopped && co.m_startFrame != Time.frameCount && ready(co)) co.Advance();
                }
                mb.m_coroutines.RemoveAll(c => c.m_stopped || c.m_done);
            }
        }

        // Unity leaves the order of Start calls open; here the newest objects start first, so a scene
        // loaded from another's Awake is up before the scene that asked for it starts.
        static void StartNew()
        {
            foreach (MonoBehaviour mb in Running().Reverse())
                if (!mb.m_started) { mb.m_started = true; Messages.Call(mb, "Start", null); }
        }

        internal static void Step(float dt)
        {
            Time.Advance(dt);
            SceneManager.ProcessPending();
            Input.BeginFrame();

            // Start comes before the first FixedUpdate and physics messages, and again for what those made.
            StartNew();
            // FixedUpdate and the physics step run exactly once per Step, whatever dt is. Unity
            // runs them zero or more times per frame to keep a fixed time step.
            foreach (MonoBehaviour mb in Running()) Messages.Call(mb, "FixedUpdate", null);
            PhysicsStep?.Invoke();
            RunCoroutines(c => c.m_wait is WaitForFixedUpdate);

            StartNew();
            foreach (MonoBehaviour mb in Running())
                if (mb.m_started) Messages.Call(mb, "Update", null);
            UpdateStep?.Invoke();

            foreach (MonoBehaviour mb in s_behaviours.ToList())
            {
                if (!Object.IsAlive(mb) || !mb.gameObject.activeInHierarchy) continue;
                foreach (Invocation inv in mb.m_invokes.ToList())
                {
                    if (inv.due > Time.time + 1e-5f) continue;
                    if (inv.repeat > 0f) inv.due += inv.repeat; else mb.m_invokes.Remove(inv);
                    // A name with no matching method is skipped silently here, since Messages.Call
                    // then just returns false. Unity logs an error that the invoked method
                    // couldn't be called.
                    Messages.Call(mb, inv.method, null);
                }
            }

            RunCoroutines(c => c.IsReady(false));
            foreach (MonoBehaviour mb in Running()) if (mb.m_started) Messages.Call(mb, "LateUpdate", null);
            RunCoroutines(c => c.IsReady(true));
            GUI.drawn.Clear();
            // OnGUI runs once per frame here. Unity calls it several times per frame, once for
            // each GUI event such as layout, repaint and input.
            foreach (MonoBehaviour mb in Running()) Messages.Call(mb, "OnGUI", null);
            GUI.clicks.Clear();
            FrameEnd?.Invoke();

            foreach (var pair in s_toDestroy.ToList())
            {
                if (pair.Value > Time.time + 1e-5f) continue;
                s_toDestroy.Remove(pair);
                if (Object.IsAlive(pair.Key)) pair.Key.DestroyNow();
            }
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<string, System.Reflection.MethodInfo> s_cache = new Dictionary<string, System.Reflection.MethodInfo>();
        const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

        internal static System.Reflection.MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (s_cache.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(Flags | System.Reflection.BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            s_cache[key] = m;
            return m;
        }

        internal static object Invoke(object target, string name, object arg)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : new object[0];
            try { return m.Invoke(target, args); }
            catch (System.Reflection.TargetInvocationException e) { throw e.InnerException; }
        }

        // Calls a message method if the object has one; exceptions are logged as Unity logs them.
        internal static bool Call(object target, string name, object arg)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : new object[0]);
                if (result is IEnumerator e && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }
    }
}
