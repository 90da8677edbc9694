/*
 * PlayMaker action that sets the game language, either to the name of the system language or to
 * the lang string, and finishes in the same frame.
 */
namespace Frankenstein.PlayMaker.Actions
{
	using HutongGames.PlayMaker;
	using UnityEngine;

    public class SetLanguage : FsmStateAction
    {
		public FsmString lang;
        public bool useSystemLanguage;

        public override void OnEnter()
        {
            base.OnEnter();

            if (useSystemLanguage) Language.SetLanguage(Language.GetSystemLanguage().ToString());
            else
                Language.SetLanguage(lang.Value);

            Finish();
        }
    }
}
