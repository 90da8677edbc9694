/*
 * Click handler that tells the scene's CharactersFictionDelayer to move on to the next item.
 */
using UnityEngine;

namespace FictionEngine.Engine
{
    public class ForceContinueButton : MonoBehaviour
    {
        FictionDelayer m_delayer;


        private void Awake()
        {
            m_delayer = FindObjectOfType<CharactersFictionDelayer>();
        }

        public void OnClick()
        {
            m_delayer.ForceNext();
        }
    }
}
