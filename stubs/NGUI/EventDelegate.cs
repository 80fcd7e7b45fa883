// Replacement for NGUI's EventDelegate: a callback kept in a list; Execute runs the list.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback _callback;

    public EventDelegate(Callback callback) { _callback = callback; }

    public void Execute() { if (_callback != null) _callback(); }

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || list.Exists(d => d._callback == callback)) return;
        list.Add(new EventDelegate(callback));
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
