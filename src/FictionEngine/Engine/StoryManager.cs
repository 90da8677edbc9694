/*
 * Drives a Story from start to end. Select passes a chosen object to the story, then a coroutine
 * waits for the story's next objects. No objects ends the story, and all-Node results are followed
 * automatically. All-player-input results are offered as choices through onMoveNext; any other set
 * is first narrowed to one random object. Disrupt jumps to a tagged punchline from
 * disruptionPunchlines, and random picks use a private random stream.
 */
using System.Collections;
using UnityEngine;

namespace FictionEngine.Engine
{
    public class StoryManager : MonoBehaviour
    {
        #region Private static fields
        /// <summary>
        /// With 1, every automatic step from a Node result is deferred to the next frame; a value
        /// of 3 would run two steps directly and defer the third.
        /// </summary>
        private static uint s_maxStackDefaultValue = 1;
        #endregion

        #region Private fields
        private Story m_story;
        private uint m_stack;
        private CustomPunchline m_last;
        private UnityEngine.Random.State? m_randomState;
        #endregion

        #region Public properties
        public int[] disruptionPunchlines { get; set; }
        #endregion

        #region Events
        public event System.Action<Story> onNewStory;
        public event System.Action<IFictionObject> onSelect;
        public event System.Action onInterruption;
        public event System.Action<IFictionObject[], bool> onMoveNext;
        public event System.Action onKillStory;
        public event System.Action onEndStory;
        #endregion

        public virtual void Start()
        {

        }

        public void Start(string file, int lang, int maxPunchlines)
        {
            m_story = new Story(file, lang, maxPunchlines);
            if (onNewStory != null)
                onNewStory(m_story);
            // Passing null asks the story for its first objects without raising onSelect.
            Select(null);
        }

        public void Kill()
        {
            if (onKillStory != null)
                onKillStory();

            // Also stops any pending MoveNext or WaitNextFrame coroutine.
            StopAllCoroutines();
            m_story = null;
            m_last = null;
        }

        public void Select(IFictionObject obj)
        {
            // onSelect is raised before the story check, so listeners hear of a selection even
            // when no story is running.
            if (obj != null && onSelect != null)
                onSelect(obj);

            if (m_story == null)
            {
                Debug.LogError("Story is null", this);
                return;
            }
            m_story.Select(obj);

            // Remembered so that Disrupt only acts once a punchline has been chosen.
            if (obj is CustomPunchline)
                m_last = obj as CustomPunchline;

            StartCoroutine(MoveNext(obj));
        }

        public void Disrupt(int tag)
        {
            if (m_last == null)
                return;
            if (disruptionPunchlines == null)
                return;

            IFictionObject output = null;
            // Indices are checked in array order, and the first object holding the tag without the
            // inverse flag wins.
            for (int i = 0; i < disruptionPunchlines.Length; i++)
            {
                IFictionObject obj = m_story.fictionObjects[disruptionPunchlines[i]];

                for (int j = 0; j < obj.hashedTags.Length; j++)
                {
                    if (obj.hashedTags[j].hash == tag && !obj.hashedTags[j].inverse)
                    {
                        output = obj;
                        break;
                    }
                }

                if (output != null)
                    break;
            }

            // Raised even when no object matches, in which case the story stays where it was.
            if (onInterruption != null)
                onInterruption();

            if (output != null)
                Select(output);
        }

        IEnumerator MoveNext(IFictionObject obj)
        {
            MoveNextResult output = new MoveNextResult();
            StartCoroutine(m_story.MoveNext(output));
            
            // The story's coroutine fills output.result; this polls it once per frame until it is
            // set.
            while (output.result == null)
                yield return null;

            IFictionObject[] next = output.result;

            if (next.Length == 0)
            {
                if (onEndStory != null)
                    onEndStory();
                m_story = null;
                m_last = null;
            }

            else
            {
                bool nextAgain = false;

                if (AreSystemObjs(next))
                    nextAgain = true;

                else
                {
                    bool isPlayerTurn = IsPlayerTurn(next);
                    // When not every object is player input, listeners receive one randomly chosen
                    // object.
                    if (!isPlayerTurn)
                        next = new IFictionObject[] { SelectRandom(next) };

                    if (onMoveNext != null)
                        onMoveNext(next, isPlayerTurn);
                }

                // Node results are followed without raising onMoveNext.
                if (nextAgain)
                {
                    m_stack++;
                    if (m_stack >= s_maxStackDefaultValue)
                    {
                        m_stack = 0;
                        StartCoroutine(WaitNextFrame(SelectRandom(next)));
                    }
                    else
                        Select(SelectRandom(next));
                }
            }
        }

        IEnumerator WaitNextFrame(IFictionObject obj)
        {
            yield return null;
            Select(obj);
        }

        bool AreSystemObjs(IFictionObject[] objs)
        {
            for (int i = 0; i < objs.Length; i++)
                if (objs[i].GetType() != typeof(Node))
                    return false;

            return true;
        }

        bool IsPlayerTurn(IFictionObject[] objs)
        {
            for (int i = 0; i < objs.Length; i++)
                if (!objs[i].isPlayerInput)
                    return false;

            return true;
        }

        IFictionObject SelectRandom(IFictionObject[] objs)
        {
            if (objs.Length == 1)
                return objs[0];

            // The global Random state is saved and restored around the pick, so other users of
            // Random see no change while this manager continues its own sequence. The first pick
            // starts from whatever the global state is.
            UnityEngine.Random.State state = UnityEngine.Random.state;
            if (m_randomState.HasValue)
                UnityEngine.Random.state = m_randomState.Value;
            int index = UnityEngine.Random.Range(0, objs.Length);
            m_randomState = UnityEngine.Random.state;
            UnityEngine.Random.state = state;
            return objs[index];
        }
    }
}
