/*
 * Keeps, for each hashed tag, a bit mask of the players who hold it (bit n for player n), and a
 * second mask of the players for whom the tag is banned. Adding skips banned players, banning also
 * strips the tag from them, and lookups test one player's bit, optionally inverted. A stored
 * active mask is never zero and never holds a banned bit, because empty entries are removed or
 * never created and every add masks out the bans.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FictionEngine.Engine
{
    public class Tags
    {
        public Tags()
        {
            m_activeTags = new Dictionary<int, int>();
            m_banTags = new Dictionary<int, int>();
        }

        public Dictionary<int, int> activeTags
        {
            get { return m_activeTags; }
        }

        /// <summary>
        /// Adds a tag to the story and 
        /// assigns it to the specified players.
        /// </summary>
        /// <param name="tag">
        /// The hashed tag to be added.
        /// </param>
        /// <param name="mask">
        /// The associated players.
        /// </param>
        public void AddTag(int tag, PlayersMask mask)
        {
            // TryGetValue leaves 0 when nothing is banned. Banned players are cleared from the
            // result: mask 0b011 with ban 0b010 stores 0b001.
            int banTags = 0;
            m_banTags.TryGetValue(tag, out banTags);

            int players = 0;

            if (m_activeTags.TryGetValue(tag, out players))
            {
                players = (players | mask.value) & (~banTags);
                m_activeTags[tag] = players;
            }
            else
            {
                players = mask.value & (~banTags);

                // An entry is created only if some player remains after the bans.
                if(players != 0)
                    m_activeTags.Add(tag, players);
            }
        }

        public void AddTags(int[] tags, PlayersMask mask)
        {
            if (tags == null)
                return;

            for (int i = 0; i < tags.Length; i++)
                AddTag(tags[i], mask);
        }

        /// <summary>
        /// Remove the specified tag from the players in the mask.
        /// </summary>
        /// <param name="tag">
        /// The tag to remove.
        /// </param>
        public void RemoveTag(int tag, PlayersMask mask)
        {
            RemoveTag(tag, mask.value);
        }

        /// <summary>
        /// Remove the specified tag from one or more players.
        /// </summary>
        /// <param name="tag">
        /// The tag to remove.
        /// </param>
        /// <param name="players">
        /// The players bit mask to remove the tag from.
        /// </param>
        public void RemoveTag(int tag, int players)
        {
            // Clears the given player bits, so 0b101 minus 0b001 leaves 0b100, and deletes the
            // entry once no player holds the tag. Unknown tags are ignored.
            int value;

            if (m_activeTags.TryGetValue(tag, out value))
            {
                value &= ~players;

                if (value == 0)
                {
                    m_activeTags.Remove(tag);
                }
                else
                {
                    m_activeTags[tag] = value;
                }
            }
        }

        /// <summary>
        /// Remove the specified tags from the players in the mask.
        /// </summary>
        /// <param name="tags">
        /// The tags to remove.
        /// </param>
        public void RemoveTags(int[] tags, PlayersMask mask)
        {
            if (tags == null)
                return;

            for (int i = 0; i < tags.Length; i++)
                RemoveTag(tags[i], mask);
        }

        /// <summary>
        /// Banish the specified tag from the players in the mask.
        /// This tag will never be added, no matter what happens.
        /// </summary>
        /// <param name="tag">
        /// The tag to banish.
        /// </param>
        public void BanTag(int tag, PlayersMask mask)
        {
            // Bans add up and nothing here lifts them. The merged ban mask is removed from the
            // active mask, so every player banned now or earlier loses the tag.
            int banMask;

            if (m_banTags.TryGetValue(tag, out banMask))
            {
                banMask |= mask.value;
                m_banTags[tag] = banMask;
                RemoveTag(tag, banMask);
            }
            else
            {
                m_banTags.Add(tag, mask.value);
                RemoveTag(tag, mask);
            }
        }

        /// <summary>
        /// Banish the specified tags from the players in the mask.
        /// </summary>
        /// <param name="tags">
        /// The tags to banish.
        /// </param>
        public void BanTags(int[] tags, PlayersMask mask)
        {
            if (tags == null)
                return;

            for (int i = 0; i < tags.Length; i++)
                BanTag(tags[i], mask);
        }

        /// <summary>
        /// Determines if a tag is active for the specified player.
        /// </summary>
        /// <param name="tag">
        /// The tag to check.
        /// </param>
        /// <param name="player">
        /// The player index.
        /// </param>
        /// <returns>
        /// Returns if tag is active or not.
        /// </returns>
        public bool ContainsTag(Tag tag, int player)
        {
            // Player n is bit 1 << n, so player 2 is 0b100. An inverse tag asks for absence and
            // passes when the player does not hold the tag.
            bool activeTag;
            int activeTags;

            if (m_activeTags.TryGetValue(tag.hash, out activeTags))
                activeTag = ((activeTags & (1 << player)) != 0);
            else
                activeTag = false;

            return (tag.inverse ? !activeTag : activeTag);
        }

        /// <summary>
        /// A null array sets no conditions; otherwise every tag must pass for that one player.
        /// </summary>
        public bool ContainsAllTags(Tag[] tags, int player)
        {
            if (tags == null)
                return true;

            for (int i = 0; i < tags.Length; i++)
            {
                // The Start tag only marks entry objects, so it is never required to be active.
                if (tags[i].hash == m_startHash)
                    continue;

                if (!ContainsTag(tags[i], player))
                    return false;
            }

            return true;
        }

        private Dictionary<int, int> m_activeTags;
        private Dictionary<int, int> m_banTags;

        private readonly int m_startHash = UnityEngine.Animator.StringToHash("Start");
    }
}
