/*
 * Starts a story file through the scene's StoryManager, either right away or after a delay, and
 * optionally shows the force-continue button. When the story ends, OnEnd detaches itself, hides
 * that button and raises onEndStory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace FictionEngine.Engine
{
	public class FictionStory : MonoBehaviour
	{
		public string file;
		public bool launchAtStart;
		public bool activateForceButton = true;
		public UnityEvent onEndStory;

		StoryManager m_manager;

		GameObject m_forceButton;

		private void Start()
		{
			if(launchAtStart)
			{
				Launch();
			}
		}

		public void Launch()
		{
			InternalLaunch();
		}

		public void Launch(float delay)
		{
			StartCoroutine(LaunchWithDelay(delay));
		}

		IEnumerator LaunchWithDelay(float delay)
		{
			yield return new WaitForSeconds(delay);
			InternalLaunch();
		}

		void InternalLaunch()
		{
			if (activateForceButton)
			{
				if (m_forceButton == null)
				{
					// Cached after the first lookup. Transform.Find reaches the button even while
					// it is inactive.
					m_forceButton = GameObject.Find("Fiction Engine Objects").transform.Find("Buttons/Force Button").gameObject;
				}
				m_forceButton.SetActive(true);
			}

			m_manager = FindObjectOfType<StoryManager>();
			// Added on each launch and removed in OnEnd or Kill, so relaunching after an end does
			// not double the handler.
			m_manager.onEndStory += OnEnd;
			m_manager.Start(file, Language.index, 3);
		}

		public void OnEnd()
		{
			m_manager.onEndStory -= OnEnd;

			if (m_forceButton)
			{
				m_forceButton.SetActive(false);
			}

			onEndStory.Invoke();
		}

		/// <summary>
		/// Detaches OnEnd before killing, so onEndStory is not raised through it.
		/// </summary>
		public void Kill()
		{
			if(m_manager != null)
			{
				m_manager.onEndStory -= OnEnd;
				m_manager.Kill();
			}
		}
	}
}
