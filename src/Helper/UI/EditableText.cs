/*
 * Substitutes runtime values into named spots of the Text on this object. Each EditablePart keeps
 * its inspector target and the string now standing in that spot. UpdatePart swaps the current
 * string for the new text and records it, so later updates find the same spot. When the Text is a
 * MultilangText, a language change resets every part to its target, so the next update searches
 * for the target again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Helper.UI
{

    ///<summary>
    /// A text that can update itself
    ///</summary>
    [RequireComponent(typeof(Text))]
    public class EditableText : MonoBehaviour
    {
        //================================================================================================================================== 
        //	Variables 
        //================================================================================================================================== 

        ///<summary>
        /// parts of that can be edited
        ///</summary>
        public EditablePart[] parts;
        Text m_text;

        //================================================================================================================================== 
        //	[Functions]
        //================================================================================================================================== 
        void Awake()
        {
            m_text = GetComponent<Text>();
            MultilangText lang = m_text as MultilangText;
            if (lang)
                lang.onLangChanged += OnLangChanged;
            // Initializes every currentTarget from target. Before this, currentTarget is null, and
            // String.Replace throws on a null value to find.
            OnLangChanged(string.Empty);
        }
        ///<summary>
        /// Update the part 
        ///</summary>
        public void UpdatePart(string key, string text)
        {
            // Every part with a matching key is applied in order, and String.Replace swaps every
            // occurrence of the current value. With target "{n}" and text "Score {n}",
            // UpdatePart("n", "5") shows "Score 5" and stores "5" as the value to replace next.
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].key == key)
                {
                    m_text.text = m_text.text.Replace(parts[i].currentTarget, text);
                    parts[i].currentTarget = text;
                }
            }
        }
        //----------------------------------------------------------------------------------------------------------------------------------
        void OnLangChanged(string text)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i].Reset();
            }
        }
        //================================================================================================================================== 
        //	[Structures]
        //================================================================================================================================== 

        ///<summary>
        /// A part that can be edited in a text
        ///</summary>
        [Serializable]
        public class EditablePart
        {
            [SerializeField] public string key;
            [SerializeField] public string target;
            /// <summary>
            /// Not serialized. Holds the text currently shown in place of target, and is null until
            /// Reset runs.
            /// </summary>
            public string currentTarget { get; set; }
            public void Reset()
            {
                this.currentTarget = target;
            }

        }

    }
}
