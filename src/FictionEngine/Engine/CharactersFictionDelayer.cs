/*
 * Plays queued story lines through the scene's characters, giving each line to the character whose
 * VPID matches the line's speaker. Lines advance either by the base timer or, in mode 2, as soon
 * as the current character stops speaking. m_currentCharacter marks a line in progress.
 * SpecificUpdate clears it when speaking ends, fires the ending event, and in mode 2 pulls the
 * next queued line. Each line is reported back to the manager through Select, except player input
 * and the first line after an interruption.
 */
using UnityEngine;

namespace FictionEngine.Engine
{
    public class CharactersFictionDelayer : FictionDelayer
    {

        /// <summary>
        /// Cached on each new story from the active scene characters, so characters spawned later
        /// are not found.
        /// </summary>
        FictionCharacter[] m_characters;
        FictionCharacter m_currentCharacter;
        /// <summary>
        /// An interruption sets this and the next activation clears it, so that activation is not
        /// passed to Select.
        /// </summary>
        bool m_justDisrupted;

        public bool waitForClick { get; set; }

        protected override void OnNewStory(Story story)
        {
            base.OnNewStory(story);
            m_characters = FindObjectsOfType<FictionCharacter>();
            m_currentCharacter = null;
        }

        override public void AddPunchline(CustomPunchline punchline)
        {
            m_queue.Add(punchline);
            // A delay of -1 selects mode 2, and any other value selects the timer mode. Each added
            // line overwrites the mode and delay for the whole queue, and waitForClick forces mode
            // 2.
            m_delayMode = punchline.delay == -1f ? 2 : 1;
            m_delay = punchline.delay;
            if (waitForClick)
                m_delayMode = 2;
            // When nobody is speaking, the head of the queue starts at once instead of waiting for
            // Update.
            if (!m_currentCharacter)
                ActivateNextPunchline();
        }

        protected override void ActivatePunchline(CustomPunchline punchline)
        {
            for (int i = 0; i < m_characters.Length; i++)
            {
                // If no character matches the speaker, nothing is shown and m_currentCharacter
                // keeps its previous value.
                if (m_characters[i].VPID == punchline.speaker)
                {
                    m_currentCharacter = m_characters[i];
                    // With waitForClick the bubble does not continue by itself, so ForceNext must
                    // advance it.
                    m_currentCharacter.bubble.automaticContinue = !waitForClick;
                    m_characters[i].AddDialogLine(punchline);
                    break;
                }
            }
            if (!punchline.isPlayerInput && !m_justDisrupted)
                manager.Select(punchline);
            m_justDisrupted = false;
            // Resetting the timer makes the timer mode measure the delay from the start of this
            // line.
            m_timer = 0f;
        }

        /// <summary>
        /// Shows raw text without queuing it, calling Select or changing bubble settings.
        /// </summary>
        override public void ActivatePunchline(string text, string speaker)
        {
            for (int i = 0; i < m_characters.Length; i++)
            {
                if (m_characters[i].VPID == speaker)
                {
                    m_currentCharacter = m_characters[i];
                    m_characters[i].AddDialogLine(text);
                    break;
                }
            }
            m_timer = 0f;
        }

        protected override void SpecificUpdate()
        {
            if (m_currentCharacter != null && !m_currentCharacter.speaking)
            {
                OnCurrentPunchlineEnding();
                m_currentCharacter = null;
            }
            if (m_delayMode == 2)
            {
                // In mode 2 every idle frame asks for the next line; with an empty queue, the base
                // method only clears busy.
                if (m_currentCharacter == null || !m_currentCharacter.speaking)
                {
                    ActivateNextPunchline();
                }
            }
        }

        protected override void OnInterruption()
        {
            base.OnInterruption();
            m_justDisrupted = true;
        }

        public override void ForceNext()
        {
            // In mode 2 the click goes to the speaking character first; only when nobody is
            // speaking does it dequeue a line.
            if (m_delayMode == 2 && m_currentCharacter != null)
            {
                m_currentCharacter.ForceNext();
                return;
            }
            ActivateNextPunchline();
        }
    }
}
