// Stand-in for the native web view plug-in: there is no browser to show a page in. It keeps the page asked for
// and those before it, and reports the page loaded at once; a page's message comes only from a test (CallFromJS).
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    string Url { get; set; }

    Action<string> _callback;

    /// <summary>Sets the addresses a page may open and the callback for its messages.</summary>
    public void Init(string[] internalUrls, Action<string> callback) { _callback = callback; }

    /// <summary>A message from the page, as the native view hands it on: no page runs here, so only a test sends one.</summary>
    public void CallFromJS(string message)
    {
        if (_callback != null) _callback(message);
    }

    readonly System.Collections.Generic.Stack<string> _history = new System.Collections.Generic.Stack<string>();

    public void LoadURL(string url)
    {
        if (Url != null) _history.Push(Url);
        Url = url;
    }

    /// <summary>Back to the page before, when there is one.</summary>
    public void GoBack()
    {
        if (_history.Count > 0) Url = _history.Pop();
    }

    /// <summary>The view's distances from the screen's edges, and whether it is shown: there is no view here.</summary>
    public void SetMargins(int left, int top, int right, int bottom) { }

    public void SetVisibility(bool visibility) { }

    /// <summary>1 once a page is loaded, 0 before.</summary>
    public int GetLoadingMode() { return Url == null ? 0 : 1; }
}
