// Stand-in for the Unity engine's player loop, written for this project: Unity itself can't be had here.
// The host (tests, example) drives frames with EngineLoop.Step/Run; Messages calls script methods by name as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();

        // Destroys every object at once (no messages) and clears time, input, log and the other stand-ins' state.
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear();
            destroyQueue.Clear();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Debug.Messages.Clear();
            // other stand-ins (Camera cache, SceneManager, ...) clear themselves in a static non-public OnEngineReset()
            foreach (Type t in typeof(EngineLoop).Assembly.GetTypes())
            {
                MethodInfo m = t.GetMethod("OnEngineReset", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null, Type.EmptyTypes, null);
                if (m != null && !t.IsGenericTypeDefinition) m.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        // One frame of dt seconds (before Time.timeScale).
        public static void Step(float dt = 0.02f)
        {
            ProcessDestroyQueue();              // Destroy() called outside a frame
            Input.BeginFrame();
            Time.Advance(dt);
            foreach (Component c in Snapshot())
                if (!c.started && c.awoken && !c.destroyed && IsEnabled(c) && c.gameObject.activeInHierarchy)
                {
                    c.started = true;
                    Messages.Call(c, "Start");
                }
            // FixedUpdate runs exactly once per Step here, and physics is simulated over that
            // frame's Time.deltaTime; Unity runs FixedUpdate zero or more times per frame on the
            // fixed timestep Time.fixedDeltaTime.
            RunPhase("FixedUpdate");
            Physics.Simulate(Time.deltaTime);
            RunPhase("Update");
            RunPhase("LateUpdate");
            ProcessDestroyQueue();
            Input.EndFrame();
        }

        public static void Run(float seconds, float dt = 0.02f)
        {
            int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < frames; i++) Step(dt);
        }

        static void RunPhase(string message)
        {
            foreach (Component c in Snapshot())
                if (c.started && !c.destroyed && IsEnabled(c) && c.gameObject.activeInHierarchy) Messages.Call(c, message);
        }

        static List<Component> Snapshot()
        {
            var all = new List<Component>();
            foreach (GameObject g in objects) all.AddRange(g.components);
            return all;
        }

        internal static bool IsEnabled(Component c)
        {
            if (c is Behaviour b) return b.enabledValue;
            if (c is Collider col) return col.enabledValue;
            return true;
        }

        // Awake once, then OnEnable: when added to (or first activated on) an active object.
        internal static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            Messages.Call(c, "Awake");
            if (!c.destroyed && IsEnabled(c) && c.gameObject.activeInHierarchy) SendEnabled(c, true);
        }

        // OnEnable and OnDisable alternate: OnDisable only follows a delivered OnEnable.
        internal static void SendEnabled(Component c, bool on)
        {
            if (c.onEnableSent == on) return;
            c.onEnableSent = on;
            Messages.Call(c, on ? "OnEnable" : "OnDisable");
        }

        internal static void HierarchyActiveChanged(GameObject g, bool wasActive)
        {
            bool now = g.activeInHierarchy;
            if (now != wasActive) SetTreeActive(g, now);
        }

        static void SetTreeActive(GameObject g, bool active)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c.destroyed) continue;
                if (active && !c.awoken) Awaken(c);
                else if (c.awoken && IsEnabled(c)) SendEnabled(c, active);
            }
            foreach (Transform child in g.transform.children.ToArray())
                if (child.gameObject.activeSelfValue) SetTreeActive(child.gameObject, active);
        }

        static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    if (o is GameObject g) DestroyGameObject(g);
                    else if (o is Component c) DestroyComponent(c);
                }
            }
        }

        internal static void DestroyGameObject(GameObject g)
        {
            if (g.destroyed) return;
            var tree = new List<GameObject>();
            CollectTree(g, tree);
            if (g.activeInHierarchy) SetTreeActive(g, false);
            foreach (GameObject go in tree)
                foreach (Component c in go.components.ToArray())
                    if (c.awoken && !c.destroyed) Messages.Call(c, "OnDestroy");
            Transform p = g.transform.parentValue;
            if (p != null) p.children.Remove(g.transform);
            foreach (GameObject go in tree)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
                objects.Remove(go);
            }
        }

        static void CollectTree(GameObject g, List<GameObject> tree)
        {
            tree.Add(g);
            foreach (Transform child in g.transform.children) CollectTree(child.gameObject, tree);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            SendEnabled(c, false);
            if (c.awoken) Messages.Call(c, "OnDestroy");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }
    }

    // Calls a method by name, as Unity's messages do: public or private, inherited, the most derived declaration first.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, Type, bool), MethodInfo> cache = new Dictionary<(Type, string, Type, bool), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, Type argType, bool hasArg)
        {
            var key = (type, name, argType, hasArg);
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
            {
                MethodInfo none = null, one = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) none = none ?? m;
                    else if (ps.Length == 1 && hasArg && (argType == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType)))
                        one = one ?? m;
                }
                found = one ?? none;
            }
            cache[key] = found;
            return found;
        }

        // A lifecycle message (no argument) to one component; false when it has no such method.
        internal static bool Call(Component c, string name)
        {
            MethodInfo m = Find(c.GetType(), name, null, false);
            if (m == null) return false;
            // A Start declared as IEnumerator only has its iterator created by this Invoke, so
            // none of its body runs; Unity runs such a Start as a coroutine.
            m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
            return true;
        }

        // A message to every component of an active object (disabled scripts too, as in Unity); true when someone received it.
        internal static bool Send(GameObject go, string name, object arg, bool hasArg)
        {
            if (go == null || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                MethodInfo m = Find(c.GetType(), name, arg?.GetType(), hasArg);
                if (m == null) continue;
                received = true;
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
            }
            return received;
        }

        internal static void NoReceiver(string name, GameObject go)
        {
            Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }
}
