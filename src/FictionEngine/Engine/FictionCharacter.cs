/*
 * Connects a character to its speech bubble. Text-displayer events become Animator parameters
 * (Speak on start, the Pause bool, Silent when the text is done), and speaking follows the bubble
 * from when a line starts until the bubble deactivates. Every frame, Update projects a world
 * anchor to the screen, picks the bubble's screen region when auto-placement is on, and moves the
 * bubble there in canvas units.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace FictionEngine.Engine
{
	public class FictionCharacter : FictionAnimator
	{
		[SerializeField]
		SpeechBubble m_bubble;
        [SerializeField]
        Transform m_bubblePosition;
        [HideInInspector]
        public Vector2 desiredPosOnScreen;
        [SerializeField, ConditionalHide("m_bubblePosition", hideInInspector = true)]
        float m_additionalHeight = 0f;

        Camera mainCamera;
        CanvasScaler canvasScaler;

        /// <summary>
        /// Parameter names are hashed once so the per-event Animator calls avoid string lookups.
        /// </summary>
        readonly int m_speakID = Animator.StringToHash("Speak");
        readonly int m_pauseID = Animator.StringToHash("Pause");
        readonly int m_silentID = Animator.StringToHash("Silent");

		public bool speaking
		{
			get;
			private set;
		}

		public SpeechBubble bubble
		{
			get { return m_bubble; }
		}

        private void Awake()
		{
            mainCamera = Camera.main;
			canvasScaler = m_bubble.GetComponentInParent<CanvasScaler>();
            // Gives the bubble a back-reference to its character.
            m_bubble.fictionCharacter = this;
        }

        void OnEnable()
        {
			// Hooks are only attached if the bubble and its displayer exist when the character is
			// enabled. OnDisable applies the same check before detaching.
			if (m_bubble == null || m_bubble.displayer == null)
				return;

            m_bubble.displayer.start += OnStartSpeaking;
            m_bubble.displayer.pause += OnPauseSpeaking;
            m_bubble.displayer.displayed += OnTextDisplayed;
            m_bubble.onDeactivation += OnStopSpeaking;
        }

        void OnDisable()
        {
            if (m_bubble == null || m_bubble.displayer == null)
                return;

            m_bubble.displayer.start -= OnStartSpeaking;
            m_bubble.displayer.pause -= OnPauseSpeaking;
            m_bubble.displayer.displayed -= OnTextDisplayed;
            m_bubble.onDeactivation -= OnStopSpeaking;
        }

		public void AddDialogLine(CustomPunchline punchline)
		{
            if (m_bubble)
            {
	            m_bubble.Activate(punchline);
            }

			// Takes the bubble's state right after activation, and OnStartSpeaking and
			// OnStopSpeaking update it afterwards.
			speaking = m_bubble.active;
		}

		public void AddDialogLine(string text)
		{
            if (m_bubble)
            {
	            m_bubble.Activate(text, true);
            }
		}

		public void ForceNext()
		{
            if (m_bubble)
            {
	            m_bubble.ForceContinue();
            }
		}

		void OnStartSpeaking()
		{
            speaking = true;
            if (animator)
            {
                animator.SetTrigger(m_speakID);
            }
		}

        void OnPauseSpeaking(bool value)
        {
            if (animator)
            {
                animator.SetBool(m_pauseID, value);
            }
        }

        void OnTextDisplayed()
        {
            if (animator)
            {
                animator.SetTrigger(m_silentID);
            }
        }

        void OnStopSpeaking()
		{
			speaking = false;
		}

        private void Update()
        {
            if (m_bubblePosition == null)
            {
                return;
            }
            // The anchor is raised by m_additionalHeight world units along world up before
            // projection.
            Vector2 pos = mainCamera.WorldToScreenPoint(m_bubblePosition.position + Vector3.up * m_additionalHeight);

            desiredPosOnScreen = new Vector2(pos.x / Screen.width, pos.y / Screen.height);

            if (m_bubble.autoPlacement)
            {
                // With a 0.75 threshold on each axis, for example, (0.8, 0.5) gives Right and Top,
                // while (0.3, 0.9) gives Left and Bottom.
                m_bubble.screenRegionX = desiredPosOnScreen.x < 0.75f ? SpeechBubble.ScreenRegionX.Left : SpeechBubble.ScreenRegionX.Right;
                m_bubble.screenRegionY = desiredPosOnScreen.y < 0.75f ? SpeechBubble.ScreenRegionY.Top : SpeechBubble.ScreenRegionY.Bottom;
            }

            // Converts pixels to canvas units. For example, a 1920-wide canvas on a 960-pixel
            // screen gives wr = 2, so x = 480 px becomes 960.
            float wr = m_bubble.canvasRectTransform.rect.width / Screen.width;
            float hr = m_bubble.canvasRectTransform.rect.height / Screen.height;
            pos.x *= wr;
            pos.y *= hr;

            m_bubble.rectTransform.anchoredPosition = pos;
        }
    }

}
