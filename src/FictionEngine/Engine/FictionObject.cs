using ProtoBuf;
using System;

namespace FictionEngine.Engine
{
    [Serializable]
    [ProtoContract]
    public abstract class FictionObject : IFictionObject
    {
        [NonSerialized]
        private bool m_used = false;

        public FictionObject()
        {
            m_used = false;
            priority = 0;
            onlyOnce = false;

            mask = new PlayersMask();
            mask.value = -1;
        }


        /// <summary>
        /// Gets or sets the children.
        /// </summary>
        [ProtoMember(1)]
        public int[] children { get; set; }

        /// <summary>
        /// Gets or sets the tags.
        /// </summary>
        [ProtoMember(2)]
        public Tag[] hashedTags { get; set; }

        /// <summary>
        /// Gets or sets the counters.
        /// </summary>
        [ProtoMember(3)]
        public Counter[] counters { get; set; }

        /// <summary>
        /// Gets or sets the effects.
        /// </summary>
        [ProtoMember(4)]
        public Effects.Effect[] effects { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this point of interest as to be selected by a player.
        /// </summary>
        [ProtoMember(5)]
        public bool isPlayerInput { get; set; }

        /// <summary>
        /// Gets or sets the priority of this point of interest.
        /// </summary>
        [ProtoMember(6)]
        public byte priority { get; set; }

        /// <summary>
        /// Gets of sets a value indicating whether this node can be selectect suceeding times or only once.
        /// </summary>
        [ProtoMember(7)]
        public bool onlyOnce { get; set; }

        /// <summary>
        /// Gets or sets the object that determines if this object can be played by a player or not.
        /// </summary>
        [ProtoMember(8)]
        public PlayersMask mask { get; set; }

        public bool used
        {
            get { return m_used; }
        }


        public virtual void Initialize(IStory story, int language)
        {
            if (effects != null)
            {
                for (int i = 0; i < effects.Length; i++)
                {
                    effects[i].Initialize(story, language);
                }
            }
        }

        public void Select()
        {
            if (onlyOnce)
            {
                m_used = true;
            }
        }

        public bool IsTaged(int tag)
        {
            if (hashedTags == null)
            {
                return false;
            }

            for (int i = 0; i < hashedTags.Length; i++)
            {
                if (!hashedTags[i].inverse && hashedTags[i].hash == tag)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasPriorityOver(IFictionObject other)
        {
            return priority > other.priority;
        }

        public virtual object GetPersistentData()
        {
            return new PersistentData(used);
        }

        public virtual void SetPersistentData(object data)
        {
            PersistentData d = (PersistentData)data;

            m_used = d.used;
        }


        [Serializable]
        public struct PersistentData
        {
            public PersistentData(bool used)
            {
                this.used = used;
            }

            public bool used { get; set; }
        }
    }
}
