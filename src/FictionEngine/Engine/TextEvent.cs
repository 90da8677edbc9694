/*
 * Base for the steps a TextDisplayer plays in order. Init stores the displayer, clears done and
 * hands over the parameters. The first Update calls Start, so Start runs only when the event
 * reaches the head of the queue. Every Update then calls SpecificUpdate until the displayer sees
 * done.
 */
using UnityEngine;

namespace FictionEngine.Engine
{
    public abstract class TextEvent
    {
        public bool done { get; protected set; }
        protected TextDisplayer displayer { get; private set; }

        private bool m_init;

        public void Init(TextDisplayer displayer, params string[] parameters)
        {
            m_init = false;
            this.displayer = displayer;
            done = false;
            SpecificInit(parameters);
        }

        public void Update()
        {
            if (!m_init)
            {
                m_init = true;
                Start();
            }
            SpecificUpdate();
        }

        protected abstract void SpecificInit(string[] parameters);

        protected virtual void Start()
        {

        }

        protected abstract void SpecificUpdate();

        public virtual void OnRemove()
        {

        }
    }
}
