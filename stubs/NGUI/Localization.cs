// Replacement for NGUI's Localization: the game's texts by key, in the language chosen; a missing key reads as itself.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    static readonly Dictionary<string, string> Texts = new Dictionary<string, string>();
    static readonly Dictionary<string, string[]> Table = new Dictionary<string, string[]>();
    static string[] _languages = new string[0];
    static string _language = string.Empty;

    /// <summary>The language the texts are in; setting it picks that column of the loaded table.</summary>
    public static string language
    {
        get { return _language; }
        set
        {
            _language = value;
            Texts.Clear();
            int column = System.Array.IndexOf(_languages, value);
            if (column < 0) return;
            foreach (var row in Table)
            {
                if (column < row.Value.Length) Texts[row.Key] = row.Value[column];
            }
        }
    }

    /// <summary>Loads a CSV table: a header "KEY,&lt;language&gt;,..." then a row a key. False when the asset holds none.</summary>
    public static bool LoadCSV(TextAsset asset)
    {
        if (asset == null || string.IsNullOrEmpty(asset.text)) return false;
        string[] lines = asset.text.Replace("\r", string.Empty).Split('\n');
        string[] header = lines[0].Split(',');
        if (header.Length < 2) return false;
        _languages = new string[header.Length - 1];
        System.Array.Copy(header, 1, _languages, 0, _languages.Length);
        Table.Clear();
        for (int i = 1; i < lines.Length; ++i)
        {
            string[] cells = lines[i].Split(',');
            if (cells.Length < 2 || cells[0].Length == 0) continue;
            string[] texts = new string[cells.Length - 1];
            System.Array.Copy(cells, 1, texts, 0, texts.Length);
            Table[cells[0]] = texts;
        }
        language = _language;
        return true;
    }

    public static bool Exists(string key) { return Texts.ContainsKey(key); }

    public static string Get(string key)
    {
        string text;
        return Texts.TryGetValue(key, out text) ? text : key;
    }
}

/// <summary>A label's text by its key (the key's text in the language loaded).</summary>
public class UILocalize : MonoBehaviour
{
    public string key;

    /// <summary>The text shown, set on the label of the same object.</summary>
    public string value
    {
        set
        {
            UILabel label = GetComponent<UILabel>();
            if (label != null) label.text = value;
        }
    }
}
