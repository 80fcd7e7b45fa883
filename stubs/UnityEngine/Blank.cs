// Stand-in for the Unity engine: blank placeholders for the engine assets that are not here (the scenes' objects,
// the prefabs and their parts, missing art), so that the game's code runs as far as it goes. Behind one switch,
// Application.blankPlaceholders (off by default; the host and the tests turn it on): a loaded scene's class gets
// its empty serialized fields filled, GameObject.Find of a name that no live object bears gives a blank object of
// that name, and a blank object asked for a child (FindChild) or a component (GetComponent) that it lacks gives one,
// blank, as the asset would hold it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Application
    {
        /// <summary>The switch: engine assets that are not here are given as blank placeholders.</summary>
        public static bool blankPlaceholders { get; set; }
    }

    /// <summary>The marker of an engine asset given blank.</summary>
    public sealed class Blank : Component
    {
        /// <summary>What the blank objects share (an atlas with the sprites that the scripts look up): given to the
        /// fields of the components that they are asked for.</summary>
        public static readonly List<Object> Shared = new List<Object>();

        static bool IsBlank(GameObject go) { return go.GetComponents<Blank>().Length > 0; }

        /// <summary>A blank child of a blank object, asked for by name; null otherwise.</summary>
        internal static Transform Child(Transform parent, string name)
        {
            if (!Application.blankPlaceholders || !IsBlank(parent.gameObject)) return null;
            var go = new GameObject(name);
            go.AddComponent<Blank>();
            go.transform.parent = parent;
            return go.transform;
        }

        /// <summary>A component that a blank object lacks, filled; null otherwise. (An animator's clips are art,
        /// missing here: a blank object has no animator.)</summary>
        internal static Component Part(GameObject go, Type type)
        {
            if (!Application.blankPlaceholders || !IsBlank(go) || type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type == typeof(Animator)) return null;
            return Fill(go.AddComponent(type), Shared.ToArray());
        }

        /// <summary>A blank object of the name that GameObject.Find looks for, when no live object bears it; null
        /// otherwise.</summary>
        internal static GameObject Named(string name)
        {
            if (!Application.blankPlaceholders || PlayerLoop.Objects.Any(go => !go.Destroyed && go.name == name)) return null;
            var made = new GameObject(name);
            made.AddComponent<Blank>();
            return made;
        }

        /// <summary>Gives the component's empty serialized fields (public or [SerializeField]) that hold an object, as
        /// the scene file would: the given object of the field's type where there is one, or a component of that type
        /// beside it (as a prefab points at its own parts), or one on its parents (a part points at what holds it), or
        /// the scene's part of that type (a class of the game's SceneBase) where the scene holds one, else a blank
        /// child object named after the field, carrying the declared component, whose own fields are given the same
        /// way (to a depth of three). A part of the scene or a singleton (a class with a static Instance of itself)
        /// made so is given again to the other fields of its type, as a scene holds one of each.</summary>
        public static T Fill<T>(T component, params Object[] given) where T : Component
        {
            var parts = new List<Object>(given);
            if (IsScenePart(component.GetType())) parts.Add(component);
            Fill(component, parts, 0);
            return component;
        }

        static void Fill(Component component, List<Object> given, int depth)
        {
            for (Type t = component.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (FillList(component, f, given, depth)) continue;
                    bool isObject = f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType);
                    if (!isObject || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || (Object)f.GetValue(component) != null) continue;
                    Object value = given.FirstOrDefault(g => g != null && f.FieldType.IsInstanceOfType(g))
                        ?? component.GetComponents<Component>().FirstOrDefault(c => c != component && f.FieldType.IsInstanceOfType(c))
                        ?? Parents(component.transform).SelectMany(p => p.GetComponents<Component>()).FirstOrDefault(f.FieldType.IsInstanceOfType)
                        ?? (IsScenePart(f.FieldType) ? component.transform.root.GetComponentsInChildren<Component>(true).FirstOrDefault(f.FieldType.IsInstanceOfType) : null);
                    if (value == null && !f.FieldType.IsAbstract && depth < 3)
                    {
                        GameObject go = Add(component.gameObject, f.Name);
                        if (f.FieldType == typeof(GameObject))
                        {
                            value = go;
                        }
                        else
                        {
                            Component made = go.AddComponent(f.FieldType);
                            if (IsScenePart(made.GetType()) || IsSingleton(made)) given.Add(made);
                            Fill(made, given, depth + 1);
                            value = made;
                        }
                    }
                    if (value != null) f.SetValue(component, value);
                }
            }
        }

        static GameObject Add(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            go.AddComponent<Blank>();
            return go;
        }

        static IEnumerable<Transform> Parents(Transform t)
        {
            for (t = t.parent; t != null; t = t.parent) yield return t;
        }

        static bool IsScenePart(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType) if (t.Name == "SceneBase") return true;
            return false;
        }

        static bool IsSingleton(Component c)
        {
            return c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .Any(p => p.Name == "Instance" && p.PropertyType.IsInstanceOfType(c));
        }

        // A list of sprites in the scene file (one a state, an element, a digit...): eight blank sprites, when the
        // list is empty.
        static bool FillSprites(Component component, FieldInfo f)
        {
            if (f.FieldType != typeof(List<Sprite>) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) return false;
            var sprites = (List<Sprite>)f.GetValue(component);
            if (sprites != null && sprites.Count > 0) return true;
            f.SetValue(component, Enumerable.Range(0, 8).Select(i => new Sprite { name = f.Name + i }).ToList());
            return true;
        }

        // A list of objects in the scene file (the difficulties, medals, rows and the like that the scripts index):
        // three blank elements under an object of their own, when the list is empty.
        static bool FillList(Component component, FieldInfo f, List<Object> given, int depth)
        {
            if (FillSprites(component, f)) return true;
            Type element = f.FieldType.IsArray ? f.FieldType.GetElementType() : null;
            if (element == null || !(element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element)) || element.IsAbstract) return element != null;
            if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || depth >= 3) return true;
            Array list = (Array)f.GetValue(component);
            if (list != null && list.Length > 0) return true;
            list = Array.CreateInstance(element, 3);
            GameObject holder = Add(component.gameObject, f.Name);
            for (int i = 0; i < 3; i++)
            {
                GameObject go = Add(holder, f.Name + i);
                if (element == typeof(GameObject))
                {
                    list.SetValue(go, i);
                    continue;
                }
                Component made = go.AddComponent(element);
                Fill(made, given, depth + 1);
                list.SetValue(made, i);
            }
            f.SetValue(component, list);
            return true;
        }
    }
}
