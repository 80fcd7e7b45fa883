// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour, the parts a GameObject holds.
using System;
using System.Collections;

namespace UnityEngine
{
    public partial class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public Component GetComponent(System.Type type) { return gameObject.GetComponent(type); }

        public Component GetComponent(string type) { return gameObject.GetComponent(type); }

        internal override void DestroyNow()
        {
            if (Destroyed) return;
            gameObject.Components.Remove(this);
            PlayerLoop.Send(this, "OnDestroy");
            base.DestroyNow();
        }
    }

    public partial class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken { get; set; }
        internal bool Started { get; set; }

        /// <summary>Runs the routine at once up to its first yield, then once a frame in the player loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            PlayerLoop.Start(coroutine);
            return coroutine;
        }

        /// <summary>Runs the behaviour's coroutine method of that name.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)PlayerLoop.Call(this, methodName));
        }

        /// <summary>Calls the method of that name after the given seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            StartCoroutine(InvokeAfter(methodName, time));
        }

        IEnumerator InvokeAfter(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            PlayerLoop.Send(this, methodName);
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour Owner;
        internal readonly System.Collections.Generic.Stack<IEnumerator> Routines = new System.Collections.Generic.Stack<IEnumerator>();
        internal bool Done { get; set; }
        internal int StartFrame { get; set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routines.Push(routine);
        }
    }

    /// <summary>Holds a coroutine until the game clock (Time.time) has run the given seconds.</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float Until;

        public WaitForSeconds(float seconds) { Until = Time.time + seconds; }
    }

    /// <summary>Holds a coroutine until the frame is over: it resumes in the next frame.</summary>
    public sealed class WaitForEndOfFrame { }
}
