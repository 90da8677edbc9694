/*
 * Base for components that release story lines from a queue one at a time. Story callbacks fill
 * the queue with non-player MoveNext results and selected player input, and interruptions clear
 * it. Every frame, Update runs the subclass's SpecificUpdate. In mode 1 it also releases the queue
 * head once m_timer reaches m_delay. Subclasses reset the timer in ActivatePunchline, and other
 * modes let them drive progress themselves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FictionEngine.Engine
{
    abstract public class FictionDelayer : FictionStateObject
    {

        public event System.Action onNextPunchlineActivation;
        public event System.Action onCurrentPunchlineEnding;

        /// <summary>
        /// True while a dequeued line is in progress, and false once the queue is found empty.
        /// </summary>
        public bool busy { get; private set; }
        /// <summary>
        /// 1 means timer-driven release; any other value leaves releasing to the subclass.
        /// </summary>
        protected int m_delayMode = 1;
        protected List<CustomPunchline> m_queue;
        protected float m_timer;
        protected float m_delay;
        bool m_disrupted;

        abstract public void AddPunchline(CustomPunchline punchline);

        void Awake()
        {
            busy = false;
            m_queue = new List<CustomPunchline>();
        }

        protected override void OnNewStory(Story story)
        {
            m_queue.Clear();
            busy = false;
        }

        protected override void OnKillStory()
        {
            base.OnKillStory();
            m_queue.Clear();
            busy = false;
        }

        protected override void OnSelect(IFictionObject obj)
        {
            // Accepts player input, or the first CustomPunchline selected after an interruption,
            // and queues it only if it is visible.
            if (obj.isPlayerInput || (m_disrupted && obj as CustomPunchline != null))
            {
                m_disrupted = false;
                if (((CustomPunchline)obj).visible)
                    AddPunchline(obj as CustomPunchline);
            }
        }

        protected override void OnMoveNext(IFictionObject[] objs, bool playerTurn)
        {
            if (playerTurn)
                return;

            // Only the first object offered is queued.
            AddPunchline(objs[0] as CustomPunchline);
        }

        protected override void OnInterruption()
        {
            m_queue.Clear();
            m_disrupted = true;
        }

        protected void ActivateNextPunchline()
        {
            // Fires even when the queue is empty.
            if (onNextPunchlineActivation != null)
                onNextPunchlineActivation();
            if (m_queue.Count == 0)
            {
                busy = false;
                return;
            }
            busy = true;
            // Taken off the queue first: the line's Select may queue the next line and start it
            // at once, when no character took this one.
            CustomPunchline punchline = m_queue[0];
            m_queue.RemoveAt(0);
            ActivatePunchline(punchline);
        }
        void Update()
        {
            SpecificUpdate();
            // In any mode other than 1, accumulation is skipped, so m_timer keeps its last value.
            if (m_delayMode != 1)
                return;

            m_timer += Time.deltaTime;
            // For example, with m_delay 2 the next line starts on the first frame after about two
            // seconds of accumulated deltaTime; with an empty queue, the base method only clears busy.
            if (m_timer >= m_delay)
                ActivateNextPunchline();
        }

        abstract protected void ActivatePunchline(CustomPunchline punchline);

        abstract public void ActivatePunchline(string text, string speaker);

        abstract public void ForceNext();

        protected void OnCurrentPunchlineEnding()
        {
            if (onCurrentPunchlineEnding != null)
                onCurrentPunchlineEnding();
        }

        virtual protected void SpecificUpdate()
        {

        }

    }
}
