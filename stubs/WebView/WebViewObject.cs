// Stand-in for the native web view plug-in: there is no browser to show a page in. It keeps the page asked for,
// whether it is shown, and reports the page loaded at once.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    Action<string> _callback;

    public string Url { get; private set; }

    public bool Visible { get; private set; }

    /// <summary>Sets the addresses the page may open and the callback for the page's messages to the game.</summary>
    public void Init(string[] internalUrls, Action<string> callback) { _callback = callback; }

    public void LoadURL(string url) { Url = url; }

    public void SetVisibility(bool visibility) { Visible = visibility; }

    /// <summary>1 once a page is loaded, 0 before.</summary>
    public int GetLoadingMode() { return Url == null ? 0 : 1; }
}
