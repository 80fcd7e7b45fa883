// Stand-in for the analytics service: it is ready at once and keeps the events logged to it (sent nowhere).
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager
{
    public const string INIT_APP = "init_app";
    public const string SCENE_LOGIN_UI = "scene_login_ui";
    public const string CLICK_TAP_SCREEN = "click_tap_screen";

    static AnalyticsManager _instance;

    /// <summary>The events logged, oldest first.</summary>
    readonly List<string> _events = new List<string>();

    public static AnalyticsManager Instance { get { return _instance ?? (_instance = new AnalyticsManager()); } }

    public bool IsInited() { return true; }

    public static void LogEvent(string eventName)
    {
        Instance._events.Add(eventName);
        Debug.Log("Analytics: " + eventName);
    }
}
