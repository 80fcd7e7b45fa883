// Stand-in for the Unity engine: Object.Instantiate. A GameObject is copied with its children and components;
// the components' fields are copied, and references to objects inside the copied hierarchy point at the copies.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var clone = (Object)original.MemberwiseClone();
                clone.NewInstanceID();
                return clone;
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(go, null, map);
            foreach (var pair in map)
            {
                if (pair.Value is Component c && !(c is Transform)) Remap(c, map);
            }
            if (copy.activeInHierarchy) PlayerLoop.Activated(copy);
            return original is Component ? map[original] : copy;
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            map[source] = copy;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.SetActiveQuiet(source.activeSelf);
            Transform t = copy.transform, s = source.transform;
            map[s] = t;
            t.SetParent(parent);
            t.localPosition = s.localPosition;
            t.localScale = s.localScale;
            foreach (var component in source.Components)
            {
                if (component is Transform) continue;
                var clone = (Component)component.MemberwiseClone();
                clone.NewInstanceID();
                clone.gameObject = copy;
                if (clone is MonoBehaviour b) { b.Awoken = false; b.Started = false; }
                copy.Components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in s.Children.ToArray()) Copy(child.gameObject, t, map);
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type type = c.GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(c) is Object value && map.TryGetValue(value, out Object copy)) field.SetValue(c, copy);
                }
            }
        }
    }
}
