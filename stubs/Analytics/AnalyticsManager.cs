// Stand-in for the analytics service: it is ready at once and logs the events to the console (sent nowhere).
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager
{
    public const string INIT_APP = "init_app";
    public const string SCENE_LOGIN_UI = "scene_login_ui";
    public const string CLICK_TAP_SCREEN = "click_tap_screen";
    public const string SCENE_MENU_UI = "scene_menu_ui";
    public const string PATCH_COMPLETE = "patch_complete";
    public const string CLICK_QUEST_BTN = "click_quest_btn";
    public const string CLICK_MONSTER_BTN = "click_monster_btn";
    public const string CLICK_GACHA_BTN = "click_gacha_btn";
    public const string CLICK_FRIEND_BTN = "click_friend_btn";
    public const string CLICK_SHAKE_BTN = "click_shake_btn";
    public const string CLICK_GEM_STORE_BTN = "click_gem_store_btn";
    public const string PURCHASE_COMPLETE = "purchase_complete";
    public const string SCENE_MONSTER_UI = "scene_monster_ui";
    public const string SCENE_GACHA_UI = "scene_gacha_ui";
    public const string SCENE_FRIEND_UI = "scene_friend_ui";
    public const string SCENE_SHAKE_UI = "scene_shake_ui";
    public const string SCENE_QUEST_UI = "scene_quest_ui";
    public const string SCENE_BATTLE_GAME = "scene_battle_game";

    static AnalyticsManager _instance;

    public static AnalyticsManager Instance { get { return _instance ?? (_instance = new AnalyticsManager()); } }

    public bool IsInited() { return true; }

    public static void LogEvent(string eventName)
    {
        Debug.Log("Analytics: " + eventName);
    }

    /// <summary>An event with its parameters (none when null).</summary>
    public static void LogEvent(string eventName, Dictionary<string, object> parameters)
    {
        LogEvent(parameters == null ? eventName : eventName + " " + ParameterText(parameters));
    }

    /// <summary>A purchase: the product, its price in the currency and the quantity.</summary>
    public static void LogPurchaseEvent(string productId, string currencyCode, double price, int quantity)
    {
        LogEvent("purchase " + productId + " " + quantity + " x " + price + " " + currencyCode);
    }

    static string ParameterText(Dictionary<string, object> parameters)
    {
        var parts = new List<string>();
        foreach (var pair in parameters) parts.Add(pair.Key + "=" + pair.Value);
        return string.Join(",", parts);
    }
}
