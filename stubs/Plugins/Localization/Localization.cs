// Stand-in for NGUI's Localization: a CSV table (KEY column, one column per language) read through loadFunction.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

// the callback type of src/UIRoot.cs's OnLanguageChange event
public delegate void ChangeLanguageCallback();

public static class Localization
{
    public delegate byte[] LoadFunction(string path);

    public static LoadFunction loadFunction;

    private static Dictionary<string, string> mValues = new Dictionary<string, string>();
    private static string mLanguage;
    // a table load was tried (by the first read or by setting the language)
    private static bool mTried;

    public static string language
    {
        // The first read takes the table's first language column, whereas NGUI starts from the
        // language saved in PlayerPrefs under "Language", which this stub never reads.
        get { EnsureLoaded(); return mLanguage; }
        set
        {
            if (value != null && value == mLanguage) return;
            // A successful switch is not saved to PlayerPrefs here, unlike NGUI, which stores the
            // chosen language under the "Language" key.
            if (Select(value)) Broadcast();
        }
    }

    public static string Get(string key)
    {
        EnsureLoaded();
        string value;
        return key != null && mValues.TryGetValue(key, out value) ? value : key;
    }

    public static string Format(string key, params object[] parameters)
    {
        return string.Format(Get(key), parameters);
    }

    public static bool Exists(string key)
    {
        EnsureLoaded();
        return key != null && mValues.ContainsKey(key);
    }

    private static void EnsureLoaded()
    {
        if (!mTried) Select(null);
    }

    // Loads the table and takes the column of the given language (the first language when it has none).
    private static bool Select(string lang)
    {
        mTried = true;
        byte[] bytes = null;
        if (loadFunction != null) bytes = loadFunction(lang ?? "Localization");
        else
        {
            TextAsset asset = Resources.Load<TextAsset>("Localization");
            if (asset != null) bytes = asset.bytes;
        }
        if (bytes == null)
        {
            Debug.LogWarning("Localization: no table to load for language " + lang);
            return false;
        }
        List<List<string>> rows = ParseCsv(Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'));
        if (rows.Count == 0 || rows[0].Count < 2)
        {
            Debug.LogError("Localization: the table has no language column");
            return false;
        }
        List<string> header = rows[0];
        int column = lang == null ? 1 : header.IndexOf(lang);
        if (column < 1)
        {
            Debug.LogWarning("Localization: language " + lang + " is not in the table, using " + header[1]);
            column = 1;
        }
        mLanguage = header[column];
        mValues = new Dictionary<string, string>();
        for (int i = 1; i < rows.Count; i++)
        {
            List<string> row = rows[i];
            if (row.Count > column && row[0].Length > 0 && row[column].Length > 0)
                mValues[row[0]] = row[column].Replace("\\n", "\n");
        }
        return true;
    }

    // RFC 4180: quoted fields may hold commas, doubled quotes and line breaks.
    private static List<List<string>> ParseCsv(string text)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"') field.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                row.Add(field.ToString()); field.Clear();
                if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
                row = new List<string>();
            }
            else field.Append(c);
        }
        row.Add(field.ToString());
        if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
        return rows;
    }

    // As NGUI: "OnLocalize" through UIRoot, here the project's own (src/UIRoot.cs), which relays it to its listeners.
    private static void Broadcast()
    {
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            MethodInfo broadcast = assembly.GetType("UIRoot")?.GetMethod("Broadcast", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (broadcast != null) ((Action<string>)broadcast.CreateDelegate(typeof(Action<string>)))("OnLocalize");
        }
    }
}
