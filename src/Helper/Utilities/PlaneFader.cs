/*
 * Fades the screen to and from black with a full-screen Image on an overlay canvas, and can lock
 * the current player while the screen is covered. Awake builds the canvas and image once, keeps a
 * single instance across scene loads, and gives the image a Fade component. FadeIn and FadeOut
 * reinitialize that Fade with the requested duration before playing or rewinding it.
 * previousPlayerLock records whether the player could move, so FadeOut can undo what FadeIn's
 * locking did.
 */
using System.Collections;

using TMPro;

using Helper.Animation;

using UnityEngine;
using UnityEngine.UI;

namespace Helper.Utilities
{
	[RequireComponent(typeof(Canvas))]
	public class PlaneFader : MonoBehaviour
	{
		private static PlaneFader m_instance;
		
		private Fade m_fade;
		private Hashtable m_hashtable;
		
		private Canvas m_canvas;
		
		public float defaultDuration = 3f;
		
		public static PlaneFader instance
		{
			get
			{
				// AddComponent honours RequireComponent, so the Canvas already exists when this
				// component's Awake reads it.
				if(m_instance == null)
					m_instance = new GameObject("Plane Fader").AddComponent<PlaneFader>();
				
				return m_instance;
			}
		}

        public float progress {
            get { return m_fade.progress; }
        }

        private void Awake()
		{
			if(m_instance == null)
			{
				m_instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else
			{
				DestroyImmediate(gameObject);
				return;
			}
			
			m_canvas = GetComponent<Canvas>();
			m_canvas.renderMode = RenderMode.ScreenSpaceOverlay;
			// A sorting order of 1000 places the overlay above any canvas with a lower sorting
			// order.
			m_canvas.sortingOrder = 1000;
			
			Image backgroundImage = new GameObject("Black").AddComponent<Image>();
			backgroundImage.rectTransform.SetParent(transform);
			backgroundImage.rectTransform.anchoredPosition3D = Vector3.zero;
			backgroundImage.rectTransform.localScale = Vector3.one;
			
			backgroundImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.width);
			backgroundImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.height);
			// The image starts fully transparent and inactive until a fade is played.
			backgroundImage.color = new Color(0, 0, 0, 0);
			
			m_fade = backgroundImage.gameObject.AddComponent<Fade>();
			m_hashtable = new Hashtable();
			// Every FadeIn and FadeOut reuses m_hashtable and overwrites only its Duration entry.
			m_hashtable.Add("Duration", 1f);
			
			Hashtable table = new Hashtable();
			table.Add("Duration", 0.5f);
			table.Add("Curve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
			table.Add("Target", 1f);
			m_fade.Initialize(table);
			
			backgroundImage.gameObject.SetActive(false);
		}
		
		private bool previousPlayerLock;
		
		public void FadeIn(float duration = -1f, System.Action callback = null, bool hideText = true, bool autoLock = true)
		{
            // DisablePlayer joins the caller's callback in the delegate passed to Play. With
            // autoLock off, previousPlayerLock is cleared so the next FadeOut does not re-enable
            // the player.
            if (autoLock)
                callback += DisablePlayer;
            else
                previousPlayerLock = false;

            // -1 marks the default, so FadeIn() with no arguments fades over defaultDuration, 3
            // seconds unless that field is changed.
            if (duration == -1f)
				duration = defaultDuration;

			m_hashtable["Duration"] = duration;
			m_fade.Initialize(m_hashtable);

			m_fade.gameObject.SetActive(true);
			m_fade.Play(callback);
			
			// With hideText false the order drops to 500, so canvases sorted between 500 and 1000
			// stay drawn above the fade.
			m_canvas.sortingOrder = hideText ? 1000 : 500;
		}
		
		public void FadeOut(float duration = -1f, System.Action callback = null)
		{
			// Interactivity is restored at the start of FadeOut, before the fade back begins, and
			// only if the player could move when FadeIn locked it.
			if(previousPlayerLock && PlayerController.currentPlayer)
				PlayerController.currentPlayer.TogglePlayerInteractivity(true);
			
			if (duration == -1f)
				duration = defaultDuration;
			
			// If no fade-in is showing, the callback runs at once and nothing is rewound.
			if(!m_fade.gameObject.activeSelf)
			{
				if(callback != null)
					callback();
				return;
			}
			
			m_hashtable["Duration"] = duration;
			m_fade.Initialize(m_hashtable);
			
			// Appending the hide step after the caller's callback means the image turns off only
			// when the rewind's callback chain runs.
			callback += () =>
			{
				m_fade.gameObject.SetActive(false);
			};
			m_fade.Rewind(callback);
		}
		
		public void DisablePlayer()
		{
			if(PlayerController.currentPlayer == null)
				return;

            // canMove is read before locking, which lets FadeOut tell whether the player was free
            // to move beforehand.
            previousPlayerLock = PlayerController.currentPlayer.canMove;
            PlayerController.currentPlayer.TogglePlayerInteractivity(false);
		}
	}
}
