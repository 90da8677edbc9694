/*
 * Runs the list of choice buttons. On the player's turn, UpdateButtons waits until the
 * FictionDelayer is no longer busy, then fills one button per option and hides the rest.
 * Disruption buttons take free slots and are removed by tag. Clicking any button hides them all,
 * and the alignment and colour methods pass through to every button and separator.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FictionEngine.Engine
{
	public class FictionButtonsManager : FictionStateObject
	{
		FictionButton[] m_buttons;
		FictionSeparator[] m_separators;
		FictionDelayer m_delayer;

		VerticalLayoutGroup m_layoutGroup;
		ContentSizeFitter m_contentSizeFitter;

		void Awake()
		{
			// The true argument includes inactive children, because buttons and separators are
			// hidden most of the time.
			m_buttons = GetComponentsInChildren<FictionButton>(true);
			m_separators = GetComponentsInChildren<FictionSeparator>(true);

			// The first child must carry both the VerticalLayoutGroup and its ContentSizeFitter.
			m_layoutGroup = transform.GetChild(0).GetComponent<VerticalLayoutGroup>();
			m_contentSizeFitter = m_layoutGroup.GetComponent<ContentSizeFitter>();
		}

		void Start()
		{
			for (int i = 0; i < m_buttons.Length; i++)
			{
				// Registered on every button, so any choice or disruption click hides the whole
				// set.
				m_buttons[i].button.onClick.AddListener(OnClick);
			}

			m_delayer = FindObjectOfType<FictionDelayer>();
			DeactivateButtons();
		}

		protected override void OnMoveNext(IFictionObject[] objs, bool playerTurn)
		{
			base.OnMoveNext(objs, playerTurn);
			if (playerTurn)
			{
				UpdateButtons(objs);
			}
		}

		protected override void OnKillStory()
		{
			base.OnKillStory();
			DeactivateButtons();
		}

		public void UpdateButtons(IFictionObject[] objs)
		{
			StartCoroutine(WaitDelayer(objs));
		}

		IEnumerator WaitDelayer(IFictionObject[] objs)
		{
			// Polls once per frame so that options only appear after the delayer finishes what it
			// is playing.
			while (m_delayer.busy)
			{
				yield return null;
			}

			// For example, with 5 buttons and 3 options, buttons 0–2 show the options and buttons
			// 3–4 are hidden. Options beyond the number of buttons are never shown.
			for (int i = 0; i < m_buttons.Length; i++)
			{
				if (i >= objs.Length)
				{
					m_buttons[i].SetActive(false);
					continue;
				}

				m_buttons[i].SetActive(true);
				m_buttons[i].UpdateData(objs[i] as CustomPunchline);
			}
		}

		/// <summary>
		/// Uses the first button that is not active. If every button is active, the disruption is
		/// not shown.
		/// </summary>
		public void AddDisruptionButton(string text, int tag)
		{
			for (int i = 0; i < m_buttons.Length; i++)
			{
				if(m_buttons[i].active)
				{
					continue;
				}

				m_buttons[i].SetActive(true);
				m_buttons[i].UpdateData(text, tag);

				break;
			}
		}

		/// <summary>
		/// Hides only the first button with a matching tag. Turn-mode buttons carry tag 0, so a tag
		/// of 0 matches the first of them.
		/// </summary>
		public void RemoveDisruptionButton(int tag)
		{
			for (int i = 0; i < m_buttons.Length; i++)
			{
				if (m_buttons[i].currentTag == tag)
				{
					m_buttons[i].SetActive(false);
					break;
				}
			}
		}

		public void DeactivateButtons()
		{
			for (int i = 0; i < m_buttons.Length; i++)
			{
				m_buttons[i].SetActive(false);
			}
		}

		void OnClick()
		{
			DeactivateButtons();
		}
		
		/// <param name="dist">Negative to use the ContentSizeFitter, positive for an exact distance</param>
		public void AlignLeft(float dist = -1f)
		{
			m_layoutGroup.childAlignment = TextAnchor.LowerLeft;
			for (int i = 0; i < m_buttons.Length; i++)
			{
				m_buttons[i].AlignLeft();
			}

			for (int i = 0; i < m_separators.Length; i++)
			{
				m_separators[i].AlignLeft();
			}

			// Only exactly -1 turns the fitter on. Any other value insets both horizontal edges by
			// dist. For example, 50 gives offsetMin.x = 50 and offsetMax.x = -50, so the group is
			// 100 units narrower than its parent, and its height is set to Screen.height.
			if(dist == -1f)
			{
				m_contentSizeFitter.enabled = true;
			}
			else
			{
				m_contentSizeFitter.enabled = false;
				RectTransform rt = m_layoutGroup.transform as RectTransform;
				rt.offsetMin = new Vector2(dist, rt.offsetMin.y);
				rt.offsetMax = new Vector2(-dist, rt.offsetMax.y);
				rt.sizeDelta = new Vector2(rt.sizeDelta.x, Screen.height);
			}
		}

		/// <param name="dist">Negative to use the ContentSizeFitter, positive for an exact distance</param>
		public void AlignRight(float dist = -1f)
		{
			// Same as AlignLeft, anchored bottom-right, with each button and separator mirrored.
			m_layoutGroup.childAlignment = TextAnchor.LowerRight;
			for (int i = 0; i < m_buttons.Length; i++)
			{
				m_buttons[i].AlignRight();
			}

			for (int i = 0; i < m_separators.Length; i++)
			{
				m_separators[i].AlignRight();
			}

			if (dist == -1f)
			{
				m_contentSizeFitter.enabled = true;
			}
			else
			{
				m_contentSizeFitter.enabled = false;
				RectTransform rt = m_layoutGroup.transform as RectTransform;
				rt.offsetMin = new Vector2(dist, rt.offsetMin.y);
				rt.offsetMax = new Vector2(-dist, rt.offsetMax.y);
				rt.sizeDelta = new Vector2(rt.sizeDelta.x, Screen.height);
			}
		}

		public void SetArrowsColor(Color color)
		{
			for(int i = 0; i < m_buttons.Length; i++)
			{
				m_buttons[i].SetArrowColor(color);
			}

			for(int i = 0; i < m_separators.Length; i++)
			{
				m_separators[i].SetArrowColor(color);
			}
		}
	}
}
