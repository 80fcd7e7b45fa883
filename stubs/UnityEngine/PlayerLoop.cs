// Stand-in for the Unity engine: the player loop. Awake and OnEnable when a behaviour becomes active, OnDisable
// when it becomes inactive. Each frame: Start once before a behaviour's first Update,
// FixedUpdate and the physics (contacts) for each physics step the frame covers, Update, the coroutines, LateUpdate, then the frame's
// destroys and a scene load asked for. An exception thrown from one message is
// logged and the frame goes on, as in Unity. The host program and the tests drive it with RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<Object> Destroys = new List<Object>();
        static readonly Dictionary<Object, float> TimedDestroys = new Dictionary<Object, float>();
        internal static int Frame { get; private set; }
        static float _fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Runs one frame of the game.</summary>
        public static void RunFrame()
        {
            ++Frame;
            Time.time += Time.deltaTime;
            foreach (var b in LiveBehaviours())
            {
                if (!b.Started)
                {
                    b.Started = true;
                    Send(b, "Start");
                }
            }
            for (_fixedTime += Time.deltaTime; _fixedTime >= Time.fixedDeltaTime; _fixedTime -= Time.fixedDeltaTime)
            {
                foreach (var b in LiveBehaviours()) Send(b, "FixedUpdate");
                Physics2D.Step();
            }
            foreach (var b in LiveBehaviours()) Send(b, "Update");
            foreach (var c in Coroutines.ToArray())
            {
                if (c.StartFrame != Frame) Step(c);
            }
            foreach (var b in LiveBehaviours()) Send(b, "LateUpdate");
            foreach (var timed in TimedDestroys.Where(t => t.Value <= Time.time).ToArray())
            {
                TimedDestroys.Remove(timed.Key);
                QueueDestroy(timed.Key);
            }
            foreach (var o in Destroys.ToArray()) o.DestroyNow();
            Destroys.Clear();
            Application.LoadPendingLevel();
        }

        /// <summary>Runs the given count of frames.</summary>
        public static void RunFrames(int count)
        {
            for (int n = 0; n < count; ++n) RunFrame();
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in Objects.ToArray())
            {
                if (go.Destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.Components)
                {
                    if (c is MonoBehaviour b && b.enabled && b.Awoken) list.Add(b);
                }
            }
            return list;
        }

        /// <summary>Awake once, then OnEnable, as when a behaviour first becomes active.</summary>
        internal static void Awaken(Component component)
        {
            if (component is MonoBehaviour b && !b.Awoken)
            {
                b.Awoken = true;
                Send(b, "Awake");
                if (b.enabled) Send(b, "OnEnable");
            }
        }

        /// <summary>The object became active: its behaviours and its active children's wake, or are enabled again.</summary>
        internal static void Activated(GameObject go)
        {
            foreach (var c in go.Components.ToArray())
            {
                if (c is MonoBehaviour b && b.Awoken) { if (b.enabled) Send(b, "OnEnable"); }
                else Awaken(c);
            }
            foreach (var child in go.transform.Children.ToArray())
            {
                if (child.gameObject.activeSelf) Activated(child.gameObject);
            }
        }

        /// <summary>The object became inactive: OnDisable for its behaviours and its active children's.</summary>
        internal static void Deactivated(GameObject go)
        {
            foreach (var c in go.Components.ToArray())
            {
                if (c is MonoBehaviour b && b.Awoken && b.enabled) Send(b, "OnDisable");
            }
            foreach (var child in go.transform.Children.ToArray())
            {
                if (child.gameObject.activeSelf) Deactivated(child.gameObject);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!Destroys.Contains(obj)) Destroys.Add(obj);
        }

        /// <summary>Destroys the object at the end of the first frame at or after the time.</summary>
        internal static void QueueDestroy(Object obj, float time) { TimedDestroys[obj] = time; }

        /// <summary>Calls the message method (public or not, declared on the type or a base) when the object has one.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            // A behaviour destroyed earlier in the frame gets no more messages.
            if (target.Destroyed) return;
            MethodInfo method = Find(target.GetType(), message, args.Length);
            if (method == null) return;
            try
            {
                var result = method.Invoke(target, args.Length == 0 ? null : args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        /// <summary>Calls the method of that name (public or not, without arguments) and gives its result.</summary>
        internal static object Call(Component target, string method)
        {
            return Find(target.GetType(), method, 0).Invoke(target, null);
        }

        static MethodInfo Find(Type type, string message, int arity)
        {
            MethodInfo method;
            if (Messages.TryGetValue((type, message + "/" + arity), out method)) return method;
            for (var t = type; t != null && method == null; t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == arity);
            }
            Messages[(type, message + "/" + arity)] = method;
            return method;
        }

        internal static void Start(Coroutine coroutine)
        {
            coroutine.StartFrame = Frame;
            Coroutines.Add(coroutine);
            Step(coroutine);
        }

        /// <summary>Resumes a coroutine when what it waits for is over; a nested routine runs inside its parent.</summary>
        static void Step(Coroutine c)
        {
            while (!c.Done)
            {
                if (!c.Owner || !c.Owner.gameObject.activeInHierarchy)
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c.Routines.Peek();
                if (Waiting(top.Current)) return;
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    Finish(c);
                    return;
                }
                if (!more)
                {
                    c.Routines.Pop();
                    if (c.Routines.Count == 0) Finish(c);
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.Routines.Push(nested);
                    continue;
                }
                // A finished coroutine hands back at once; anything else resumes in a later frame.
                if (top.Current is Coroutine inner && inner.Done) continue;
                return;
            }
        }

        /// <summary>Whether what a coroutine yielded still holds it: an unfinished coroutine, WWW or load, or a wait not over.</summary>
        static bool Waiting(object yielded)
        {
            if (yielded is Coroutine coroutine) return !coroutine.Done;
            if (yielded is WWW www) return !www.isDone;
            if (yielded is AsyncOperation operation) return !operation.isDone;
            if (yielded is WaitForSeconds wait) return Time.time < wait.Until;
            return false;
        }

        static void Finish(Coroutine c)
        {
            c.Done = true;
            Coroutines.Remove(c);
        }
    }
}
