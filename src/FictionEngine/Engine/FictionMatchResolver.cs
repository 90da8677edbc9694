/*
 * Base for placeholder resolvers: each subclass sets m_type to the hash that FictionRegex compares
 * with a placeholder's second token.
 */
namespace FictionEngine.Engine
{
    public abstract class FictionMatchResolver
    {
        public FictionMatchResolver()
        {
        }

        public int type 
        { 
            get { return m_type; } 
        }

        public abstract string Resolve(string[] parameters);

        protected int m_type;
    }
}
