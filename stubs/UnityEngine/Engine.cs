// Stands in for the Unity player loop: object registry, messages by reflection, activation, frames, destroys, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const int DontDestroyScene = -1;
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static bool buildingAssets, deferAwake;
        internal static int frame;
        internal static double time;
        internal static float deltaTime = 1f / 60f;
        internal static Scene activeScene = new Scene(1, "");
        static int nextSceneHandle = 1;
        static readonly Queue<KeyValuePair<string, AsyncOperation>> pendingLoads = new Queue<KeyValuePair<string, AsyncOperation>>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        // The most derived declaration of a message wins (a 'new' method hides the base one), private ones too.
        static MethodInfo Message(Type type, string name, int args)
        {
            string key = type.AssemblyQualifiedName + "|" + name;
            MethodInfo m;
            if (messages.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (c.Name == name && c.GetParameters().Length == args && !c.IsGenericMethodDefinition) { m = c; break; }
            return messages[key] = m;
        }

        internal static object Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Message(mb.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (deferAwake || mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.go.activeInHierarchy) { mb.enableSent = true; Send(mb, "OnEnable"); }
        }

        static void ActivateTree(GameObject go)
        {
            foreach (Component c in go.comps.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour) Activate((MonoBehaviour)c);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) ActivateTree(child.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.comps.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null) continue;
                StopCoroutines(mb);
                if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
            }
            foreach (Transform child in go.transform.children.ToArray()) DeactivateTree(child.gameObject);
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            if (deferAwake || go.isAsset) return;
            bool now = go.activeInHierarchy;
            if (!was && now) ActivateTree(go);
            else if (was && !now) DeactivateTree(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || mb.go == null || !mb.go.activeInHierarchy) return;
            if (mb.enabled) Activate(mb);
            else if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
        }

        /// <summary>A finished clone: Awake and OnEnable now that all of it exists.</summary>
        internal static void Complete(GameObject root)
        {
            if (root.activeInHierarchy) ActivateTree(root);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, mb)) c.done = true;
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject)
            {
                var go = (GameObject)o;
                if (go.activeInHierarchy) DeactivateTree(go);
                SendDestroy(go);
                Transform p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
                go.transform.m_Parent = null;
            }
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component)
            {
                var c = (Component)o;
                var mb = c as MonoBehaviour;
                if (mb != null)
                {
                    StopCoroutines(mb);
                    if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.destroyed = true;
                if (c.go != null) c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.comps.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null) { StopCoroutines(mb); if (mb.awoken && !mb.destroyed) Send(mb, "OnDestroy"); }
                c.destroyed = true;
            }
            go.destroyed = true;
            all.Remove(go);
            foreach (Transform child in go.transform.children.ToArray()) SendDestroy(child.gameObject);
        }

        internal static AsyncOperation LoadScene(string name)
        {
            var op = new AsyncOperation();
            pendingLoads.Enqueue(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }

        static void LoadPendingScene()
        {
            var load = pendingLoads.Dequeue();
            string name = load.Key;
            AsyncOperation op = load.Value;
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered (StandInHost.RegisterScene).");
                return;
            }
            Scene old = activeScene;
            foreach (GameObject go in all.ToArray())
                if (go.transform.parent == null && go.sceneHandle != DontDestroyScene) DestroyNow(go);
            // The scene with handle 1, which exists before any load, raises no unload event here;
            // Unity raises sceneUnloaded for each scene that a single-mode load replaces.
            if (old.handle != 1) SceneManager.RaiseUnloaded(old);
            activeScene = new Scene(++nextSceneHandle, name);
            int first = all.Count;
            deferAwake = true;
            try { build(); }
            finally { deferAwake = false; }
            foreach (GameObject go in all.GetRange(first, all.Count - first))
                if (go.activeInHierarchy) ActivateTree(go);
            op.m_Progress = 1; op.m_Done = true;
        }

        internal static void Frame(float dt)
        {
            frame++;
            time += dt;
            deltaTime = dt;
            Input.BeginFrame();
            if (pendingLoads.Count > 0) LoadPendingScene();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken && !mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    var routine = Send(mb, "Start") as IEnumerator;
                    if (routine != null) mb.StartCoroutine(routine);
                }
            // A behaviour enabled during the Update pass gets its first Update next frame.
            foreach (MonoBehaviour mb in behaviours.FindAll(b => b.started && !b.destroyed && b.isActiveAndEnabled))
                if (!mb.destroyed && mb.isActiveAndEnabled) Send(mb, "Update");
            for (bool progress = true; progress; )
            {
                progress = false;
                foreach (Coroutine c in coroutines.ToArray())
                {
                    if (c.done) continue;
                    if (!c.owner || !c.owner.go.activeInHierarchy) c.done = true;
                    else if (c.Ready()) { c.Step(); progress = true; }
                }
            }
            coroutines.RemoveAll(c => c.done);
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            behaviours.RemoveAll(mb => mb.destroyed);
            Input.EndFrame();
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.go.activeInHierarchy) Send(mb, message, args);
        }

        internal static void Reset()
        {
            foreach (GameObject go in all.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            all.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroy.Clear(); scenes.Clear();
            pendingLoads.Clear();
            frame = 0; time = 0; deltaTime = 1f / 60f;
            activeScene = new Scene(1, ""); nextSceneHandle = 1;
        }
    }
}
