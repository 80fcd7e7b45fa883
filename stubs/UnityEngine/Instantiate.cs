// Stand-in for the Unity engine: Object.Instantiate. A GameObject is copied with its children and components
// as Unity does: each component is made anew (its field initializers run) and then gets the original's
// serialized fields (public or [SerializeField]), with references to objects inside the copied hierarchy
// pointing at their copies; lists, arrays and [Serializable] classes are copied, not shared. A copy may be placed
// at a position and rotation in world space.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        public static Object Instantiate(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyHierarchy(go, null, map);
            root.name = go.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform)) CopySerialized(c, pair.Value, map);
            }
            if (go.activeSelf) root.SetActive(true);
            return original is GameObject ? root : map[original];
        }

        /// <summary>A copy placed at the position with the rotation, in world space.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        /// <summary>Copies the objects, inactive, with their transforms' values and blank components (enabled or not as
        /// the original's).</summary>
        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.SetActive(false);
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            Transform st = source.transform, ct = copy.transform;
            map[st] = ct;
            if (parent != null) ct.SetParent(parent);
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            foreach (var c in source.Components)
            {
                if (c is Transform || c.Destroyed) continue;
                var made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.gameObject = copy;
                if (c is Behaviour behaviour) ((Behaviour)made).enabled = behaviour.enabled; // (kept, as the engine keeps it)
                copy.Components.Add(made);
                map[c] = made;
            }
            foreach (Transform child in st.Children.ToArray())
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, ct, map);
                if (child.gameObject.activeSelf) childCopy.SetActiveQuietly(true);
            }
            return copy;
        }

        static readonly HashSet<Type> EngineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        static void CopySerialized(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && !EngineBases.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            // Auto-property backing fields of the engine's own components hold their values too.
            bool engineBacking = f.DeclaringType.Assembly == typeof(Object).Assembly && f.Name.EndsWith(">k__BackingField");
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false) || engineBacking;
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || value is Delegate) return value;
            if (value is Array array)
            {
                Type element = vt.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; ++i) copy.SetValue(CopyValue(array.GetValue(i), element, map), i);
                return copy;
            }
            if (value is IList list && vt.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(vt);
                Type element = vt.GetGenericArguments()[0];
                foreach (object item in list) copy.Add(CopyValue(item, element, map));
                return copy;
            }
            if (vt.IsValueType) return value;
            if (vt.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(vt, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
                CopySerialized(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    public sealed partial class GameObject
    {
        /// <summary>Sets the active flag without waking anything (a copy under construction).</summary>
        internal void SetActiveQuietly(bool value) { _activeSelf = value; }
    }
}
