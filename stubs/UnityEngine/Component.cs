// Stand-in for the Unity engine (Component, Behaviour, MonoBehaviour), written for this project: Unity itself can't be had here.
// Also holds the stand-in of Unity's serializer fill, applied when a component is added.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectValue;
        internal bool awoken, started, onEnableSent;

        public GameObject gameObject { get { return gameObjectValue; } }
        public Transform transform { get { return gameObjectValue.transform; } }
        public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }
        public override string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }
        public bool CompareTag(string tag) { return gameObjectValue.tag == tag; }

        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectValue.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectValue.GetComponentInParent<T>(); }

        /// <summary>
        /// Unity's Component also has SendMessage and BroadcastMessage overloads that take only a
        /// method name and SendMessageOptions; this stub has neither, though GameObject here has
        /// both.
        /// </summary>
        public void SendMessage(string methodName) { gameObjectValue.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObjectValue.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectValue.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { gameObjectValue.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { gameObjectValue.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObjectValue.BroadcastMessage(methodName, parameter, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                if (gameObjectValue != null && awoken && !destroyed && (!value || gameObjectValue.activeInHierarchy)) EngineLoop.SendEnabled(this, value);
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && !destroyed && gameObjectValue != null && gameObjectValue.activeInHierarchy; } }
    }

    /// <summary>
    /// This stub's MonoBehaviour offers only print; Unity's also has StartCoroutine, Invoke,
    /// InvokeRepeating and CancelInvoke, none of which exist here.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }
    }

    // What Unity's serializer leaves in fields it saves: never null strings, arrays, Lists or [Serializable] class instances.
    internal static class Serializer
    {
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static void Fill(Component c)
        {
            var seen = new HashSet<Type>();
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                if (t.Assembly != typeof(Object).Assembly) FillFields(c, t, seen);
        }

        static void FillFields(object target, Type declaring, HashSet<Type> seen)
        {
            foreach (FieldInfo f in declaring.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (IsSerialized(f) && f.GetValue(target) == null)
                {
                    object v = Make(f.FieldType, seen);
                    if (v != null) f.SetValue(target, v);
                }
        }

        // A class with no parameterless constructor is made with its fields zeroed (e.g. ObjectBase.HP).
        internal static object NewInstance(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        static object Make(Type t, HashSet<Type> seen)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            // A [Serializable] type that is already being built higher up the same chain is left
            // null here, so a class that nests itself stops at its first repeat; Unity instead
            // keeps nesting it down to its serialization depth limit of 10.
            if (!t.IsClass || t.IsAbstract || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)
                || !t.IsDefined(typeof(SerializableAttribute), false) || seen.Contains(t)) return null;
            object o = NewInstance(t);
            seen.Add(t);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType) FillFields(o, bt, seen);
            seen.Remove(t);
            return o;
        }
    }
}
