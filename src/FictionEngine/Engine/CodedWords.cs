/*
 * Loads the words in the "Fiction Engine/CodedWords" XML resource and gives each a generated code
 * and its translations for the story's current language. CodedWords is a scene singleton: the
 * first instance builds the list in Awake, using the generator type from EngineSettings and
 * Story.current's language, so a Story must have run MoveNext before the singleton is first used.
 * Each word shows its code until SetTraduction picks a translation.
 */
using System.Xml;
using System;
using UnityEngine;

namespace FictionEngine.Engine
{
    public class CodedWord
    {
        /// <summary>
        /// The array is sized from the first language under "values" and filled from the child at
        /// position lang; if there is no such child, every entry stays null.
        /// </summary>
        public CodedWord(XmlNode node, string coded, int lang)
        {
            m_coded = coded;
            m_key = node["key"].InnerText;
            m_traductions = new string[node["values"].FirstChild.ChildNodes.Count];

            int language = 0;

            foreach (XmlNode traductions in node["values"])
            {
                if (language == lang)
                {
                    int j = 0;

                    foreach (XmlNode trad in traductions)
                        m_traductions[j++] = trad.InnerText;

                    break;
                }

                language++;
            }
        }

        public string key
        {
            get { return m_key; }
        }

        public string coded
        {
            get { return m_coded; }
        }

        public string trad
        {
            get { return m_currentTrad; }
        }

        public string[] values
        {
            get { return m_traductions; }
        }

        public string GetValue()
        {
            // Shows the generated code while no translation is chosen or the chosen one is empty.
            return string.IsNullOrEmpty (trad) ? coded : trad;
        }

        public void SetTraduction(int index)
        {
            // The index is clamped: with 3 translations, 7 selects the last one and -1 the first.
            m_currentTrad = m_traductions[Mathf.Clamp(index, 0, m_traductions.Length - 1)];
        }

        private string m_key;
        private string m_coded;
        private string m_currentTrad;
        private string[] m_traductions;
    }

    public class CodedWords : MonoBehaviour
    {
        public static CodedWords instance
        {
            get 
            {
                if(s_instance == null)
                {
                    s_instance = FindObjectOfType<CodedWords>();

                    if(s_instance == null)
                        s_instance = new GameObject("Coded Words").AddComponent<CodedWords>();
                }

                return s_instance; 
            }
        }

        private static CodedWords s_instance;

        /// <summary>
        /// Builds a separate list with empty codes and first-language values, without touching the
        /// singleton, Story.current or the generator.
        /// </summary>
        public static CodedWord[] Get()
        {
            TextAsset data = Resources.Load<TextAsset>("Fiction Engine/CodedWords");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(data.text);

            XmlNode nodes = doc.SelectSingleNode("/CodedWordsContainer/words");

            CodedWord[] words = new CodedWord[nodes.ChildNodes.Count];

            int i = 0;

            foreach (XmlNode n in nodes)
                words[i++] = new CodedWord(n, string.Empty, 0);

            return words;
        }

        private void Awake()
        {
            // A second instance destroys its own GameObject and leaves the first in place; the
            // instance getter may already hold this one when another script read it first.
            if (s_instance == null || s_instance == this)
                s_instance = this;
            else
            {
                DestroyImmediate(gameObject);
                return;
            }

            // The configured type is created through its parameterless constructor and must
            // implement ICodedWordsGenerator.
            m_generator = Activator.CreateInstance(EngineSettings.instance.fields["Coded Words Generator Type"] as Type) as ICodedWordsGenerator;

            TextAsset data = Resources.Load<TextAsset>("Fiction Engine/CodedWords");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(data.text);

            XmlNode nodes = doc.SelectSingleNode("/CodedWordsContainer/words");

            m_words = new CodedWord[nodes.ChildNodes.Count];
            int i = 0;

            foreach (XmlNode n in nodes)
                m_words[i++] = new CodedWord(n, GenerateCoded(n["key"].InnerText), Story.current.currentLang);
        }

        public string GetWordValue(string key)
        {
            // The first word with a matching key wins; an unknown key gives an empty string.
            for (int i = 0; i < m_words.Length; i++)
            {
                if (m_words[i].key == key)
                    return m_words[i].GetValue();
            }

            return string.Empty;
        }

        public void UpdateTraduction(string key, int index)
        {
            // Updates every word with this key, not only the first.
            for (int i = 0; i < m_words.Length; i++)
            {
                if (m_words[i].key == key)
                    m_words[i].SetTraduction(index);
            }
        }

        private string GenerateCoded(string from)
        {
            return m_generator.Generate(from);
        }

        private CodedWord[] m_words;
        private ICodedWordsGenerator m_generator;
    }
}
