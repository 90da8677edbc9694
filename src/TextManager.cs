/*
 * Caches localized lines per file name, read from JSON TextAssets under Resources. Loading is
 * skipped for names already cached unless forced. Changing language reloads every cached file
 * before raising OnChangeLanguage. Lookups go either by hash across all loaded files or by file
 * name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TextManager
{
    #region Sub Classes
    [Serializable]
    private class LineCollection
    {
        [Serializable]
        public class Line
        {
            [SerializeField]
            private int m_hash;
            [SerializeField]
            private string m_text;
            public int hash { get { return m_hash; } }
            public string text { get { return m_text; } }
        }
        public Line[] lines;

        public LineCollection()
        {
            // Lines starts as an empty array rather than null.
            lines = new Line[0];
        }
    }
    #endregion

    #region Private Vars
    private static int m_languageIndex = 0;
    private static Dictionary<string, LineCollection> m_lines;
    private static Dictionary<string, LineCollection> lines { get { if (m_lines == null) { m_lines = new Dictionary<string, LineCollection>(); } return m_lines; } }
    #endregion
    #region Public Vars
    public static event Action OnChangeLanguage;
    
    
    private const string m_path = "Text/";
    #endregion 

    public static void SetLanguage(int index)
    {
        m_languageIndex = index;
        // Keys are copied first because LoadFile writes into the dictionary, which would otherwise
        // be enumerated at the same time. A file missing in the new language keeps its
        // old-language lines.
        List<string> keys = new List<string>(lines.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            LoadFile(keys[i], true);
        }

        if (OnChangeLanguage != null)
            OnChangeLanguage();
    }

    public static void LoadFile(string name)
    {
        LoadFile(name, false);
    }

    public static void LoadFile(string name, bool overrideFile)
    {
        bool preExist = lines.ContainsKey(name);
        if (preExist && !overrideFile)
            return;

        // The path pattern is Text/{name}/{name}_{language}; for Actions in language 0 that is
        // Text/Actions/Actions_0.
        string path = string.Format("{0}{1}/{1}_{2}", m_path, name, m_languageIndex);
        TextAsset file = Resources.Load<TextAsset>(path);

        // On a missing file the cache is left untouched, so an earlier load stays in use.
        if (file == null)
        {
            Debug.LogWarning("Can't load text for current scene. No file found at " + path);
            return;
        }

        LineCollection collection = JsonUtility.FromJson<LineCollection>(file.text);

        if (preExist)
            lines[name] = collection;
        else
            lines.Add(name, collection);
    }

    public static void UnLoadFile(string name)
    {
        if (lines.ContainsKey(name))
        {
            lines.Remove(name);
        }
    }

    public static void Clear()
    {
        lines.Clear();
    }

    /// <summary>
    /// Searches every loaded file in turn. If a hash appears in more than one file, the
    /// dictionary's enumeration order decides which text is returned, and an unknown hash yields an
    /// empty string.
    /// </summary>
    public static string GetLine(int hash)
    {
        foreach (var pair in lines)
        {
            LineCollection collection = pair.Value;
            for (int l = 0; l < collection.lines.Length; l++)
            {
                if (collection.lines[l].hash == hash)
                    return collection.lines[l].text;
            }
        }
        return string.Empty;
    }

    public static string[] GetLines(string file)
    {
        // Returns null for a file that is not loaded; otherwise returns the texts in file order.
        if (!lines.ContainsKey(file))
            return null;

        LineCollection collection = lines[file];
        string[] lines_ = new string[collection.lines.Length];
        for (int i = 0; i < collection.lines.Length; i++)
        {
            lines_[i] = collection.lines[i].text;
        }
        return lines_;
    }
}
