/*
 * Shows one choice in the dialogue UI and acts on its click. Each button is in one of two modes: a
 * Turn button holds a story line and hands it back to the StoryManager, and a Disruption button
 * holds plain text plus a tag and reports that tag when clicked. The two UpdateData overloads fill
 * the label and pick the mode, SetActive shows or hides the button, and the alignment and colour
 * methods restyle its label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

namespace FictionEngine.Engine
{
    [RequireComponent(typeof(Button))]
	public class FictionButton : MonoBehaviour
	{
		public enum Mode
		{
			Turn,
			Disruption,
		}

		public PlayMakerFSM fsm;

		private Button m_button;
		private TextMeshProUGUI m_text;
		/// <summary>
		/// Base label style, cached in Awake so that strikethrough can be added to it and later
		/// removed without building up.
		/// </summary>
		private FontStyles m_fontStyles;
		private HorizontalLayoutGroup m_layoutgroup;
		/// <summary>
		/// Left padding as authored, captured once in Awake and reused by both AlignLeft and
		/// AlignRight.
		/// </summary>
		private int borderOffset;

		private StoryManager m_manager;
		private FictionDelayer m_delayer;

		private Mode m_mode;
		private CustomPunchline m_current;
		/// <summary>
		/// Zero in Turn mode. In Disruption mode it is the tag that RemoveDisruptionButton matches
		/// on.
		/// </summary>
		private int m_currentTag;

		public bool active
		{
			get;
			set;
		}
		
		public event System.Action<bool> onSetActive;

		public Button button
		{
			get { return m_button; }
		}

		public int currentTag
		{
			get { return m_currentTag; }
		}
		
		void Awake()
		{
			m_button = GetComponent<Button>();
			m_text = GetComponentInChildren<TextMeshProUGUI>();
			m_fontStyles = m_text.fontStyle;
			m_layoutgroup = GetComponent<HorizontalLayoutGroup>();

			m_button.onClick.AddListener(OnClick);
			borderOffset = m_layoutgroup.padding.left;
		}

		void Start()
		{
			m_manager = FindObjectOfType<StoryManager>();
			m_delayer = FindObjectOfType<FictionDelayer>();
		}

		public void UpdateData(CustomPunchline punchline)
		{
			m_mode = Mode.Turn;
			m_current = punchline;

			m_text.text = punchline.GetText();
			// Strikethrough is ORed onto the cached base style. For example, Bold becomes
			// Bold|Strikethrough, and the next line without strikethrough goes back to plain Bold.
			m_text.fontStyle = punchline.strikethrough ? (m_fontStyles | FontStyles.Strikethrough) : m_fontStyles;

			m_currentTag = 0;
		}

		public void UpdateData(string text, int tag)
		{
			m_mode = Mode.Disruption;

			m_text.text = text;
			m_text.fontStyle = m_fontStyles;

			m_currentTag = tag;
		}

		/// <summary>
		/// With an FSM, the object is switched on before "Enable" is sent so the FSM can play. On
		/// "Disable" the object stays active and hiding is left to the FSM. Both paths then update
		/// active and raise onSetActive, which FictionSeparator follows.
		/// </summary>
		public void SetActive(bool value)
		{
			// If there isn't an FSM
			if (!fsm)
			{
				gameObject.SetActive(value);
			}
			else
			{
				if (value)
					gameObject.SetActive(true);
				fsm.SendEvent(value ? "Enable" : "Disable");
			}

			active = value;
			onSetActive?.Invoke(value);
		}

		void OnClick()
		{
			switch(m_mode)
			{
				case Mode.Turn:
					m_manager.Select(m_current);
					break;
				case Mode.Disruption:
					m_delayer.ActivatePunchline(m_text.text, "Player");
					m_manager.Disrupt(m_currentTag);
					break;
			}
		}

		public void AlignLeft()
		{
			m_layoutgroup.childAlignment = TextAnchor.MiddleLeft;
			m_layoutgroup.padding.left = borderOffset;
		}

		public void AlignRight()
		{
			m_layoutgroup.childAlignment = TextAnchor.MiddleRight;
			m_layoutgroup.padding.right = borderOffset;
		}

		public void SetArrowColor(Color color)
		{
			m_text.color = color;
			// The underlay takes the inverse colour. fontSharedMaterial is the shared material, so
			// every label using it changes too.
			m_text.fontSharedMaterial.SetColor("_UnderlayColor", color.Inverse());
		}
	}

}
