// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object,
// with Unity's "destroyed objects compare equal to null" rule, its hide flags (held) and the lookups of live objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Where an object is hidden in the editor; there is no editor, the flags are held.</summary>
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
    }

    public partial class Object
    {
        static int _lastId;
        int _id = ++_lastId;
        string _name = string.Empty;

        internal bool Destroyed { get; set; }

        public virtual string name { get { return _name; } set { _name = value ?? string.Empty; } }

        public int GetInstanceID() { return _id; }

        public HideFlags hideFlags { get; set; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other) { return this == other as Object; }

        public override int GetHashCode() { return _id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.KeptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in PlayerLoop.Objects.ToArray())
            {
                if (go.Destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.Components)
                {
                    if (c is T found && !c.Destroyed) return found;
                }
            }
            return null;
        }

        /// <summary>The live active objects of the type (game objects, or the components they hold), in an array of
        /// that type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in PlayerLoop.Objects.ToArray())
            {
                if (go.Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.Components)
                {
                    if (!c.Destroyed && type.IsInstanceOfType(c)) found.Add(c);
                }
            }
            var array = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(array);
            return array;
        }

        /// <summary>Destroy takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) PlayerLoop.QueueDestroy(obj);
        }

        /// <summary>Destroy after the given seconds of game time.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj) PlayerLoop.QueueDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (obj) obj.DestroyNow();
        }

        internal virtual void DestroyNow() { Destroyed = true; }
    }
}
