// Stand-in for the Unity engine (UnityEngine.Object), written for this project: Unity itself can't be had here.
// Base of everything in a scene: name, Unity's "destroyed equals null" comparisons, Instantiate, Destroy, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal bool destroyed;
        internal int instanceId = ++lastId;
        string objectName = "";

        public int GetInstanceID() { return instanceId; }

        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }
        /// <summary>
        /// Builds the text from the short type name, so a transform named Cube prints as "Cube
        /// (Transform)", unlike Unity, which uses the full type name and prints "Cube
        /// (UnityEngine.Transform)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object
        {
            Transform t = SourceTransform(original);
            return t == null ? (T)Clone(original, Vector3.zero, Quaternion.identity, false) : (T)Clone(original, t.position, t.rotation, true);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, position, rotation, true);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = (T)Clone(original, position, rotation, true);
            Transform t = SourceTransform(copy);
            if (t != null) t.SetParent(parent, true);
            return copy;
        }

        static Transform SourceTransform(Object o)
        {
            if (o is GameObject g) return g.transform;
            if (o is Component c) return c.transform;
            return null;
        }

        static Object Clone(Object original, Vector3 position, Quaternion rotation, bool place)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {   // an asset (AudioClip, Material, ...): a plain copy
                Object asset = (Object)original.MemberwiseClone();
                asset.name = original.name + "(Clone)";
                asset.instanceId = ++lastId;
                return asset;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<GameObject>();
            GameObject root = CloneTree(srcRoot, null, map, made);
            root.name = srcRoot.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            Transform rt = root.transform;
            rt.localScale = srcRoot.transform.localScale;
            if (place) { rt.position = position; rt.rotation = rotation; }
            foreach (GameObject g in made) EngineLoop.objects.Add(g);
            foreach (GameObject g in made)
                if (g.activeInHierarchy) foreach (Component c in g.components.ToArray()) EngineLoop.Awaken(c);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> made)
        {
            var go = new GameObject(src.name, src.transform.GetType(), false);
            go.tag = src.tag; go.layer = src.layer; go.activeSelfValue = src.activeSelf;
            map[src] = go; map[src.transform] = go.transform;
            made.Add(go);
            Transform st = src.transform, t = go.transform;
            t.localPositionValue = st.localPositionValue; t.localRotationValue = st.localRotationValue; t.localScaleValue = st.localScaleValue;
            if (st is RectTransform sr && t is RectTransform r) { r.anchorMin = sr.anchorMin; r.anchorMax = sr.anchorMax; r.anchoredPosition = sr.anchoredPosition; }
            if (parent != null) { t.parentValue = parent; parent.children.Add(t); }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectValue = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children.ToArray()) CloneTree(child.gameObject, t, map, made);
            return go;
        }

        // Unity copies what it serializes: public and [SerializeField] fields of scripts; engine components copy their whole state.
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabledValue = sb.enabledValue;
            if (src is Collider sc) ((Collider)dst).enabledValue = sc.enabledValue;
            for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engine || Serializer.IsSerialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (map.TryGetValue(v, out object done)) return done;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (v is ICollection && t.Namespace == "System.Collections.Generic") return map[v] = Activator.CreateInstance(t, v);  // engine state (Dictionary, HashSet)
            // A [Serializable] object that two fields reach is copied once here, and both copies
            // share it through the map. Unity's default field serialization instead gives each
            // field its own separate copy.
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate))
            {
                object n = Serializer.NewInstance(t);
                map[v] = n;
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (Serializer.IsSerialized(f)) f.SetValue(n, CopyValue(f.GetValue(v), map));
                return n;
            }
            return v;
        }

        // ---- Destroy ----
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            // Only GameObjects and components wait in the queue. Any other Object is marked
            // destroyed at once and compares equal to null right away, unlike Unity, which delays
            // the destruction of every object until after the current Update loop.
            if (obj is GameObject || obj is Component) { if (!EngineLoop.destroyQueue.Contains(obj)) EngineLoop.destroyQueue.Add(obj); }
            else obj.destroyed = true;
        }
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject g) EngineLoop.DestroyGameObject(g);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c) EngineLoop.DestroyComponent(c);
            else obj.destroyed = true;
        }

        // ---- Find ----
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject g in EngineLoop.objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (g is T gt) found.Add(gt);
                foreach (Component c in g.components) if (c is T ct && !c.destroyed) found.Add(ct);
            }
            return found.ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }
    }
}
