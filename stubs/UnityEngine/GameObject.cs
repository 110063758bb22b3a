// Stand-in for the Unity engine (UnityEngine.GameObject), written for this project: Unity itself can't be had here.
// Holds components, tag, layer and active state; SendMessage/BroadcastMessage call methods by name as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        Transform transformValue;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform), true) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, Type transformType, bool register)
        {
            this.name = name;
            transformValue = (Transform)Activator.CreateInstance(transformType, true);
            transformValue.gameObjectValue = this;
            transformValue.awoken = transformValue.started = true;
            components.Add(transformValue);
            if (register) EngineLoop.objects.Add(this);
        }

        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws a UnityException when an undefined
        /// tag is assigned, and FindWithTag and FindGameObjectsWithTag throw for one too.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here; Unity accepts only 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool CompareTag(string tag) { return this.tag == tag; }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelfValue && (transformValue.parentValue == null || transformValue.parentValue.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            EngineLoop.HierarchyActiveChanged(this, was);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            if (type == typeof(RectTransform)) return ToRectTransform();
            // Asking for a Transform again returns the existing one here; Unity logs that such a
            // component is already added and returns null.
            if (typeof(Transform).IsAssignableFrom(type)) return transformValue;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectValue = this;
            components.Add(c);
            Serializer.Fill(c);
            if (activeInHierarchy) EngineLoop.Awaken(c);
            return c;
        }

        RectTransform ToRectTransform()
        {
            if (transformValue is RectTransform r0) return r0;
            Transform old = transformValue;
            var r = new RectTransform { gameObjectValue = this, awoken = true, started = true };
            r.localPositionValue = old.localPositionValue; r.localRotationValue = old.localRotationValue; r.localScaleValue = old.localScaleValue;
            r.parentValue = old.parentValue;
            if (old.parentValue != null) old.parentValue.children[old.parentValue.children.IndexOf(old)] = r;
            r.children.AddRange(old.children);
            foreach (Transform ch in r.children) ch.parentValue = r;
            components[components.IndexOf(old)] = r;
            old.destroyed = true;
            transformValue = r;
            return r;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transformValue.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }
        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in transformValue.children) child.gameObject.CollectInChildren(list, includeInactive);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transformValue; t != null; t = t.parentValue)
                if (t.gameObject.activeInHierarchy) { T found = t.gameObject.GetComponent<T>(); if (found != null) return found; }
            return default(T);
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Messages.Send(this, methodName, value, value != null);
            if (!received && options == SendMessageOptions.RequireReceiver) Messages.NoReceiver(methodName, this);
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = Broadcast(methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver) Messages.NoReceiver(methodName, this);
        }
        bool Broadcast(string methodName, object parameter)
        {
            bool received = Messages.Send(this, methodName, parameter, parameter != null);
            foreach (Transform child in transformValue.children.ToArray()) received |= child.gameObject.Broadcast(methodName, parameter);
            return received;
        }

        // ---- finding ----
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in EngineLoop.objects) if (g.activeInHierarchy && g.tag == tag) return g;
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineLoop.objects.FindAll(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
        public static GameObject Find(string name)
        {
            // The name is compared whole here; Unity's GameObject.Find also treats a name
            // containing '/' as a path through the hierarchy.
            foreach (GameObject g in EngineLoop.objects) if (g.activeInHierarchy && g.name == name) return g;
            return null;
        }
    }
}
