// Replacement for NGUI's EventDelegate: a callback kept in a list; Execute runs the list. A callback is a delegate,
// or a method named on a target behaviour, called with the values of its parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    /// <summary>One argument of a method named on a target: the value it is called with.</summary>
    public class Parameter
    {
        public object value;

        /// <summary>An engine object as the value (null when the value is none).</summary>
        public UnityEngine.Object obj
        {
            get { return value as UnityEngine.Object; }
            set { this.value = value; }
        }
    }

    readonly Callback _callback;
    readonly MonoBehaviour _target;
    readonly MethodInfo _method;

    /// <summary>The arguments of the named method, one a parameter it takes (none when it is not found).</summary>
    public Parameter[] parameters = new Parameter[0];

    public EventDelegate(Callback callback) { _callback = callback; }

    /// <summary>Calls the target's method of that name (public or not) with the parameters' values; a destroyed
    /// target is not called.</summary>
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        _target = target;
        if (target == null || string.IsNullOrEmpty(methodName)) return;
        _method = Array.Find(target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
                             m => m.Name == methodName);
        if (_method == null) return;
        parameters = new Parameter[_method.GetParameters().Length];
        for (int i = 0; i < parameters.Length; ++i) parameters[i] = new Parameter();
    }

    public void Execute()
    {
        if (_callback != null) { _callback(); return; }
        if (_method == null || _target == null) return;
        object[] args = Array.ConvertAll(parameters, p => p.value);
        _method.Invoke(_target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || list.Exists(d => d._callback == callback)) return;
        list.Add(new EventDelegate(callback));
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        return list != null && list.RemoveAll(d => d._callback == callback) > 0;
    }

    /// <summary>Makes the callback the list's only one.</summary>
    public static void Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return;
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToArray()) d.Execute();
    }
}
