// Stand-in for the Unity engine: GameObject, a named holder of components that lives in the loaded scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        // Components added while a blank part is set up (Blank.Part): they wake once it is set up.
        static List<Component> _settingUp;
        bool _activeSelf = true;

        internal bool KeptOnLoad { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            PlayerLoop.Objects.Add(this);
        }

        public Transform transform { get { return (Transform)Components[0]; } }

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        public bool isStatic { get; set; }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (!was && activeInHierarchy) PlayerLoop.Activated(this);
            if (was && !activeInHierarchy) PlayerLoop.Deactivated(this);
        }

        /// <summary>The first active object of that name, as Unity's Find gives it; null when there is none (a blank
        /// object, with the blank placeholders on, when no live object bears the name).</summary>
        public static GameObject Find(string name)
        {
            foreach (var go in PlayerLoop.Objects.ToArray())
            {
                if (!go.Destroyed && go.activeInHierarchy && go.name == name) return go;
            }
            return Blank.Named(name);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Components.Add(component);
            if (_settingUp != null) _settingUp.Add(component);
            else if (activeInHierarchy) PlayerLoop.Awaken(component);
            return component;
        }

        /// <summary>Adds a component of the class of that name (its simple name, as Unity's old AddComponent(string)
        /// takes it); null when no component class has the name.</summary>
        public Component AddComponent(string className)
        {
            Type type = ComponentClass(className);
            return type == null ? null : AddComponent(type);
        }

        /// <summary>The component of the class of that name (its simple name), as GetComponent(Type) finds it.</summary>
        public Component GetComponent(string className)
        {
            Type type = ComponentClass(className);
            return type == null ? null : GetComponent(type);
        }

        static Type ComponentClass(string className)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var type in types)
                {
                    if (type != null && type.Name == className && !type.IsAbstract && typeof(Component).IsAssignableFrom(type)) return type;
                }
            }
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in Components) if (type.IsInstanceOfType(c) && !c.Destroyed) return c;
            if (!Application.blankPlaceholders) return null;
            bool outer = _settingUp == null;
            if (outer) _settingUp = new List<Component>();
            try
            {
                return Blank.Part(this, type);
            }
            finally
            {
                if (outer)
                {
                    List<Component> made = _settingUp;
                    _settingUp = null;
                    foreach (var c in made) if (!c.Destroyed && c.gameObject.activeInHierarchy) PlayerLoop.Awaken(c);
                }
            }
        }

        internal override void DestroyNow()
        {
            if (Destroyed) return;
            PlayerLoop.Objects.Remove(this);
            Transform t = transform;
            t.SetParent(null);
            foreach (Transform child in t.Children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in Components.ToArray())
            {
                if (c != t) c.DestroyNow();
            }
            t.DestroyNow();
            base.DestroyNow();
        }
    }
}
