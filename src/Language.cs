/*
 * Holds the active language and its text table, keyed by integer index and loaded from an XML
 * resource per language. Initialise runs at startup, and GetTextAtIndex or GetIndexForText also
 * run it lazily. It builds the list of language names, from engine settings in play mode or from
 * every SystemLanguage name otherwise, then picks the system language or falls back to entry 0.
 * SetLanguage reloads the table, updates MultilangText and TextManager, and then raises OnChange
 * followed by OnChangeLate.
 */
using FictionEngine.Engine;
using Helper.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

public static class Language
{
    public const string LanguagePlayerPref = "Language";

    /// <summary>
    /// -1 until a language is set; lang throws while it is -1.
    /// </summary>
    private static int m_current = -1;
    public static int index
    {
        get
        {
            return m_current;
        }
    }

    public static string lang
    {
        get
        {
            return m_languages[m_current];
        }
    }

    public static int count
    {
        get
        {
            return m_languages.Length;
        }
    }

    private static string[] m_languages;

    public static Dictionary<int, string> textNodes = new Dictionary<int, string>();

    public static event Action<int> OnChange;
    public static event Action<int> OnChangeLate;

    public static bool Initialised = false;

    [RuntimeInitializeOnLoadMethod]
    public static void Initialise()
    {
        Initialised = true;
        Application.targetFrameRate = 60;

        if (Application.isPlaying)
        {
            m_languages = ((List<string>)EngineSettings.instance.fields["Languages"]).ToArray();
        }
        else
        {
            m_languages = Enum.GetNames(typeof(SystemLanguage)).ToArray();
        }
        SystemLanguage language = GetSystemLanguage();
        // Both Chinese variants map to "Chinese"; other languages use the enum name, so
        // SystemLanguage.French looks up "French". A name not in the list leaves m_current at -1,
        // and index 0 is used instead.
        switch (language)
        {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                SetLanguage("Chinese");
                break;
            default:
                SetLanguage(language.ToString());
                break;
        }
        if (m_current == -1)
        {
            SetLanguage(0);
        }
    }

    public static SystemLanguage GetSystemLanguage()
    {
        return Application.systemLanguage;
    }

    public static void SetLanguage(int index)
    {
        // Outside play mode, selecting the current index again still reloads everything.
        if (Application.isPlaying && m_current == index)
        {
            return;
        }
        // Stores the language name, not the index, in PlayerPrefs.
        PlayerPrefs.SetString(LanguagePlayerPref, m_languages[index]);
        m_current = index;
        // The table is reloaded before the events fire, so listeners read text in the new
        // language.
        GetXml(m_languages[m_current], "Text");
        MultilangText.ChangeLanguage(m_languages[m_current]);
        TextManager.SetLanguage(index);
        if (OnChange != null)
        {
            OnChange(m_current);
        }
        if (OnChangeLate != null)
        {
            OnChangeLate(m_current);
        }
    }
    /// <summary>
    /// A name not in the list changes nothing.
    /// </summary>
    public static void SetLanguage(string language)
    {
        for (int i = 0; i < m_languages.Length; ++i)
        {
            if (m_languages[i] == language)
            {
                SetLanguage(i);
                break;
            }
        }
    }

    public static string GetLanguageNameAt(int index)
    {
        if (index < 0 || index >= m_languages.Length)
        {
            return string.Empty;
        }

        return m_languages[index];
    }

    private static void GetXml(string languageName, string nodeName)
    {
        Debug.Log("Set Language to " + languageName);

        // Resources paths have no extension, so "French" loads Data/Text/French; a missing asset
        // leaves the previous table in place.
        TextAsset textAsset = Resources.Load<TextAsset>("Data/Text/" + languageName);
        if (textAsset == null)
        {
            Debug.LogError("Missing Data/Text/" + languageName + ".xml");
            return;
        }

        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(textAsset.text);

        // Expects a root element named by nodeName whose children each hold index and value
        // elements; a non-integer index makes int.Parse throw.
        XmlNode xmlNode = xmlDocument.SelectSingleNode(nodeName);
        textNodes.Clear();

        for (int i = 0; i < xmlNode.ChildNodes.Count; ++i)
        {
            XmlNode node = xmlNode.ChildNodes[i];
            if (node.Name == "#comment")
            {
                continue;
            }
            int index = int.Parse(node["index"].InnerText);
            string value = node["value"].InnerText;

            // With a duplicate index the first value is kept and the error is only logged.
            if (textNodes.ContainsKey(index))
            {
                Debug.LogError("Language " + languageName + " contain multiple key at index " + index);
            }
            else
            {
                textNodes.Add(index, value);
            }
        }
    }

    public static string GetTextAtIndex(uint index)
    {
        return GetTextAtIndex((int)index);
    }

    public static string GetTextAtIndex(int index)
    {
        if (!Initialised)
        {
            Initialise();
        }

        if (!textNodes.ContainsKey(index))
        {
            // A missing key returns a visible marker string instead of throwing.
            return "£-Key '" + index + "' not present in language " + lang;
        }
        return textNodes[index];
    }

    public static int GetIndexForText(string text)
    {
        if (!Initialised)
        {
            Initialise();
        }

        foreach (KeyValuePair<int, string> kvp in textNodes)
        {
            if (kvp.Value == text)
            {
                return kvp.Key;
            }
        }
        // 0 is returned when no entry matches, which cannot be told apart from a real entry at key
        // 0.
        return 0;
    }
}
