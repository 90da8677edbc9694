/*
 * A Text whose content is the Language string at index, optionally forced to upper or lower case,
 * with an optional typewriter reveal. Every instance subscribes to a shared static event that
 * ChangeLanguage raises, and Update also reloads when index changes. textBuffer holds the full
 * localized string while text holds what is displayed. During writing, the unrevealed rest stays
 * in text inside a transparent color tag, so the layout keeps its final shape.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Helper.UI
{
    public class MultilangText : Text
    {


        //=====================================================
        #region Variables
        //=====================================================
        ///<summary>
        /// the text set by the user in the inspector 
        ///</summary>
        string textBuffer;

        /// <summary>
        /// Raised after each reload with the displayed text; EditableText subscribes to reset its
        /// parts.
        /// </summary>
        public event Action<string> onLangChanged;

        public bool writeProgressivly;
        /// <summary>
        /// Characters revealed per second during writing.
        /// </summary>
        public float speed = 1;
        float timer;
        public bool isWriting;
        int writingIndex;
        public enum ForceSize
        {
            None,
            ForceMaj,
            ForceMin
        }

        /// <summary>
        /// Shared by all instances, so one ChangeLanguage call reloads every live MultilangText.
        /// </summary>
        static event Action s_onLangChange;
        [Incrementer]
        public int index;
        /// <summary>
        /// Last index applied by Update; a different index triggers a reload there.
        /// </summary>
        int previousIndex;


        public UnityEvent onEndWrite;

        public ForceSize forceSize;

        #endregion
        #region Functions
        static public void ChangeLanguage(string language)
        {
            if (s_onLangChange != null)
            {
                s_onLangChange();
            }
        }

        //----------------------------------------------------------------------------------------------------------------------------------
        protected override void Awake()
        {
            base.Start();
            s_onLangChange += UpdateText;
            UpdateText();

            // At startup a progressive text begins empty and waits for LauchWriting; otherwise the
            // full text shows at once.
            if (!writeProgressivly)
            {
                text = textBuffer;
            }
            else
            {
                text = string.Empty;
            }

        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes this instance from the static event, which would otherwise keep referencing
            // it after destruction.
            s_onLangChange -= UpdateText;
        }
        //----------------------------------------------------------------------------------------------------------------------------------
        public void SetIndex(int _index)
        {
            index = _index;
            UpdateText();
        }
        //----------------------------------------------------------------------------------------------------------------------------------
        void UpdateText()
        {
            textBuffer = Language.GetTextAtIndex(index);
            switch (forceSize)
            {
                default: break;
                case ForceSize.ForceMaj: textBuffer = textBuffer.ToUpper(); break;
                case ForceSize.ForceMin: textBuffer = textBuffer.ToLower(); break;
            }
            // During play a progressive text leaves text untouched so the writing controls what
            // shows. In the editor the full string always appears.
            if (!writeProgressivly || !Application.isPlaying)
            {
                text = textBuffer;
            }

            if (onLangChanged != null)
            {
                onLangChanged(text);
            }
        }
        //----------------------------------------------------------------------------------------------------------------------------------
        public void LauchWriting()
        {
            // Restarts the reveal from character zero. textBuffer must already hold the string to
            // reveal.
            text = string.Empty;
            isWriting = true;
            writingIndex = 0;
        }
        //----------------------------------------------------------------------------------------------------------------------------------
        public void Update()
        {
            if (previousIndex != index)
            {
                UpdateText();
                previousIndex = index;
            }
            if (isWriting)
            {
                WriteText();
            }
        }
        //----------------------------------------------------------------------------------------------------------------------------------
        void WriteText()
        {
            timer += Time.deltaTime;
            // Reveals one character per 1/speed seconds and carries leftover time over. At speed
            // 20, a 0.12 second frame reveals 2 characters and keeps 0.02. A speed of zero never
            // reaches the threshold, so nothing is written.
            if (timer >= 1.0f / speed)
            {
                int writtingChar = 0;
                while (timer >= 1.0f / speed)
                {
                    timer -= 1.0f / speed;
                    ++writtingChar;
                }
                writeCharacers(writtingChar);

            }
        }
        //----------------------------------------------------------------------------------------------------------------------------------
        bool writeCharacers(int numbers)
        {
            writingIndex += numbers;
            // Clamping keeps both Remove calls in range and stops the reveal at the end of the
            // buffer.
            writingIndex = Mathf.Clamp(writingIndex, 0, textBuffer.Length);
            string part1 = textBuffer.Remove(writingIndex, textBuffer.Length - writingIndex);
            string part2 = textBuffer.Remove(0, writingIndex);
            // Zero alpha hides the unrevealed part while keeping it in the layout, so lines do not
            // rewrap as characters appear. For "Hello" at index 2, the text becomes "He" followed
            // by the tagged "llo".
            text = part1 + "<color=#00000000>" + part2 + "</color>";

            // Finishing clears isWriting so Update stops writing, and raises onEndWrite once.
            if (writingIndex == textBuffer.Length)
            {
                isWriting = false;
                onEndWrite.Invoke();
                return true;
            }
            else
            {
                return false;
            }
        }
        //----------------------------------------------------------------------------------------------------------------------------------
        bool writeOneCharacerOLD()
        {
            int textLenght = text.Length;
            if (textLenght == textBuffer.Length)
            {
                isWriting = false;
                onEndWrite.Invoke();
                return true;
            }
            text += textBuffer[textLenght];
            return false;
        }


        #endregion
    }
}
