// Replacement for NGUI's Localization: the game's texts by key, in the language chosen; a missing key reads as itself.
using System.Collections.Generic;

public static class Localization
{
    static readonly Dictionary<string, string> Texts = new Dictionary<string, string>();

    public static bool Exists(string key) { return Texts.ContainsKey(key); }

    public static string Get(string key)
    {
        string text;
        return Texts.TryGetValue(key, out text) ? text : key;
    }
}
