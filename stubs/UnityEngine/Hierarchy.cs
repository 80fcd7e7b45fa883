// Stand-in for the Unity engine: the lookups over a GameObject's components and children (GetComponents,
// GetComponentsInChildren, FindChild, childCount), rotations held by a Transform, and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }

    public sealed partial class GameObject
    {
        /// <summary>The object itself, as Unity gives it.</summary>
        public GameObject gameObject { get { return this; } }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in Components) if (c is T found && !c.Destroyed) list.Add(found);
            return list.ToArray();
        }

        /// <summary>The first of GetComponentsInChildren, or none.</summary>
        public T GetComponentInChildren<T>() where T : class
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>This object's components of the type, then its children's, depth first; inactive ones only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.Children.ToArray()) Collect(child.gameObject, includeInactive, list);
        }

        /// <summary>Calls the method of that name, with the value when it takes one, on every behaviour of the object.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            // Messages here reach the behaviours of an inactive object as well, unlike Unity,
            // which sends no messages to inactive objects. An exception thrown by the receiver is
            // written to standard error and still counts as received.
            foreach (var c in Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.Destroyed) continue;
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo method = FindMessage(t, methodName);
                    if (method == null) continue;
                    object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
                    try
                    {
                        method.Invoke(c, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Console.Error.WriteLine(e.InnerException);
                    }
                    received = true;
                    break;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name == name && m.GetParameters().Length <= 1) return m;
            }
            return null;
        }
    }

    public partial class Component
    {
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

        public Camera camera { get { return GetComponent<Camera>(); } }

        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject.SendMessage(methodName, value, options);
        }
    }

    public partial class Behaviour
    {
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public partial class Transform
    {
        public int childCount { get { return Children.Count; } }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException in this stub, unlike
        /// Unity, which throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return Children[index]; }

        /// <summary>The descendant at the path of child names ("Locator/Center_flat"), or null; a path that starts
        /// with "/" starts at the root object of its first name.</summary>
        public Transform FindChild(string name)
        {
            Transform current = this;
            if (name.StartsWith("/"))
            {
                string[] parts = name.Substring(1).Split(new[] { '/' }, 2);
                GameObject root = PlayerLoop.Objects.Find(go => !go.Destroyed && go.transform.parent == null && go.name == parts[0]);
                if (root == null) return null;
                return parts.Length == 1 ? root.transform : root.transform.FindChild(parts[1]);
            }
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.Children)
                {
                    if (child.name == part) { next = child; break; }
                }
                if (next == null) next = Blank.Child(current, part);
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public Transform Find(string name) { return FindChild(name); }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }
    }

    public static partial class Time
    {
        /// <summary>The length of one physics step, Unity's default.</summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
    }
}
