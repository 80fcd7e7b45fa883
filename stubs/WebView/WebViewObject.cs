// Stand-in for the native web view plug-in: there is no browser to show a page in. It keeps the page asked for,
// whether it is shown, and reports the page loaded at once.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    string Url { get; set; }

    bool Visible { get; set; }

    /// <summary>Sets the addresses a page may open and the callback for its messages: no page runs here, so none comes.</summary>
    public void Init(string[] internalUrls, Action<string> callback) { }

    public void LoadURL(string url) { Url = url; }

    public void SetVisibility(bool visibility) { Visible = visibility; }

    /// <summary>1 once a page is loaded, 0 before.</summary>
    public int GetLoadingMode() { return Url == null ? 0 : 1; }
}
