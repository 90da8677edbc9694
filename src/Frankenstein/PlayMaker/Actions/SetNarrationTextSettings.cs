/*
 * PlayMaker action that applies a colour and a screen position to the narrator's speech bubble.
 * Reset looks for a bubble when none is assigned. OnEnter turns the two enum choices into SetBlack
 * and SetMiddle calls, then finishes.
 */
namespace Frankenstein.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;
    using FictionEngine.Engine;

    public class SetNarrationTextSettings : FsmStateAction
    {
        public enum color { White,Black};
        public enum Position { Bottom, Middle};

        public color _color;
        public Position _position;

        public SpeechBubble speechBubble;

        public override void Reset()
        {
            base.Reset();

            if(speechBubble == null)
            {
                SpeechBubble[] speechBubbles = GameObject.FindObjectsOfType<SpeechBubble>();

                // The name match ignores case and the loop does not stop at the first match, so
                // with several matches the last one FindObjectsOfType returned is kept.
                for (int i = 0; i < speechBubbles.Length; i++)
                {
                    if (speechBubbles[i].name.ToLower().Contains("narrator"))
                        speechBubble = speechBubbles[i];
                }
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();

            switch (_color)
            {
                case color.White:
                    speechBubble.SetBlack(false);
                    break;

                case color.Black:
                    speechBubble.SetBlack(true);
                    break;

                // Any value outside the enum falls back to white, just as the position switch
                // falls back to bottom.
                default:
                    speechBubble.SetBlack(false);
                    break;
            }

            switch (_position)
            {
                case Position.Bottom:
                    speechBubble.SetMiddle(false);
                    break;

                case Position.Middle:
                    speechBubble.SetMiddle(true);
                    break;

                default:
                    speechBubble.SetMiddle(false);
                    break;
            }

            Finish();
        }
    }
}
