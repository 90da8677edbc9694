/*
 * Sets the displayer's text speed level, which later reveal events read when they start, and
 * finishes at once.
 */
namespace FictionEngine.Engine
{
    public class SpeedTextEvent : TextEvent
    {
        private int m_level;

        protected override void SpecificInit(string[] parameters)
        {
            m_level = int.Parse(parameters[0]);
        }

        protected override void Start()
        {
            displayer.textSpeedLevel = m_level;
            done = true;
        }

        protected override void SpecificUpdate()
        {

        }
    }
}
