using ProtoBuf;
using System;
using System.Reflection;
using UnityEngine;

namespace FictionEngine.Engine.Effects
{
    /// <summary>
    /// The Effect is usually the end of story line - consider using it to end a dialog to launch a game event (spawn monsters, destroy objects, animate stuff...).
    /// The method that is overridable in Effect is <see cref="Behavior"/>, called when <see cref="Play"/> is called.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public abstract class Effect : ICloneable
    {
        [NonSerialized]
        private IStory m_story = null;


        /// <summary>
        /// Gets or sets the number of turn to delay this Effect.
        /// </summary>
        [ProtoMember(1)]
        public byte delayed { get; set; }

        /// <summary>
        /// Gets the story owning this effect. Warning: do not set this variable since it is set internally. This property will be null at the "edition" time.
        /// </summary>
        protected IStory story
        {
            get { return m_story; }
        }


        /// <summary>
        /// Method called to initialize this effect. 
        /// This method is called automatically during story usage, you shouldn't call it yourself.
        /// </summary>
        /// <param name="story">The story.</param>
        /// <param name="language">The language.</param>
        public virtual void Initialize(IStory story, int language)
        {
            m_story = story;
        }

        /// <summary>
        /// Play that effect.
        /// </summary>
        public void Play()
        {
            Play(false);
        }

        /// <summary>
        /// Play that effect.
        /// </summary>
        /// <param name="ignoreDelay">If set to <c>true</c> ignore delay.</param>
        public void Play(bool ignoreDelay)
        {
            if (delayed == 0 || ignoreDelay)
            {
                Behavior();
            }
            else
            {
                story.AddEffectToQueue(this);
            }
        }

        /// <summary>
        /// This method is meant to be overriden. It is called by the Play() method.
        /// </summary>
        protected virtual void Behavior()
        {
        }

        /// <summary>
        /// Picks number of the given tags, all of them if there are fewer, in a uniformly random
        /// order drawn from Unity's generator.
        /// </summary>
        protected static int[] PickAmongst(int[] hashedTags, int number)
        {
            int[] order = new int[hashedTags.Length];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = i;
            }

            for (int i = 0; i < order.Length; i++)
            {
                int j = UnityEngine.Random.Range(i, order.Length);
                int swap = order[i];
                order[i] = order[j];
                order[j] = swap;
            }

            int n = Mathf.Min(number, hashedTags.Length);
            int[] picked = new int[n];
            for (int i = 0; i < n; i++)
            {
                picked[i] = hashedTags[order[i]];
            }

            return picked;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()
        {
            return CreateCopy();
        }

        private object CreateCopy()
        {
            Type type = GetType();
            object dest = Activator.CreateInstance(type);
            dest = CopyProperties(this, dest);
            dest = CopyFields(this, dest);
            return dest;
        }

        private object CopyProperties(object from, object to)
        {
            if (from.GetType() != to.GetType())
            {
                Debug.LogError("Can't copy properties because types are not the same");
                return null;
            }

            PropertyInfo[] pis = from.GetType().GetProperties();
            for (int i = 0; i < pis.Length; i++)
            {
                if (pis[i].PropertyType.IsPrimitive || pis[i].PropertyType == typeof(string))
                {
                    pis[i].SetValue(to, pis[i].GetValue(from, null), null);
                }
                else if (pis[i].PropertyType.IsArray)
                {
                    object o = pis[i].GetValue(from, null);
                    if (o != null)
                    {
                        pis[i].SetValue(to, ((Array)o).Clone(), null);
                    }
                }
                else
                {
                    pis[i].SetValue(to, CopyProperties(pis[i].GetValue(from, null), pis[i].GetValue(to, null)), null);
                }
            }
            return to;
        }

        private object CopyFields(object from, object to)
        {
            if (from.GetType() != to.GetType())
            {
                Debug.LogError("Can't copy fields because types are not the same");
                return null;
            }

            FieldInfo[] fis = from.GetType().GetFields();
            for (int i = 0; i < fis.Length; i++)
            {
                if (fis[i].FieldType.IsPrimitive || fis[i].FieldType == typeof(string))
                {
                    fis[i].SetValue(to, fis[i].GetValue(from));
                }
                else if (fis[i].FieldType.IsArray)
                {
                    fis[i].SetValue(to, ((Array)fis[i].GetValue(from)).Clone());
                }
                else
                {
                    fis[i].SetValue(to, CopyProperties(fis[i].GetValue(from), fis[i].GetValue(to)));
                }
            }
            return to;
        }
    }
}
