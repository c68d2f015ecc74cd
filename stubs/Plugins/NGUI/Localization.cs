// Stand-in for NGUI's Localization: a table of `key = value` lines; Get returns the value, or the key itself when missing.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string> _table = new Dictionary<string, string>();

    public static void Load(TextAsset asset)
    {
        Dictionary<string, string> table = new Dictionary<string, string>();
        if (asset != null && asset.text != null)
        {
            foreach (string raw in asset.text.Split('\n'))
            {
                int eq = raw.IndexOf('=');
                if (eq <= 0) continue;
                string key = raw.Substring(0, eq).Trim();
                if (key.Length == 0) continue;
                table[key] = raw.Substring(eq + 1).Trim();
            }
        }
        _table = table;
    }

    public static string Get(string key)
    {
        string value;
        return key != null && _table.TryGetValue(key, out value) ? value : key;
    }
}
