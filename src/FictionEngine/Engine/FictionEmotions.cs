/*
 * When each new story begins, every emotion state in the scene's EmotionCollection is registered
 * as a story counter, with its value rounded to an int.
 */
using UnityEngine;

namespace FictionEngine.Engine
{
	public class FictionEmotions : FictionStateObject
	{
		EmotionCollection m_emotions;

		void Awake()
		{
			// Looked up once, and OnNewStory relies on it being there.
			m_emotions = FindObjectOfType<EmotionCollection>();
		}

		protected override void OnNewStory(Story story)
		{
			base.OnNewStory(story);

			// Adding emotion counters to the story
			foreach (ProgressiveState ps in m_emotions.states)
			{
				story.AddCounter(ps.hash, Mathf.RoundToInt(ps.value), false, 'n');
			}
		}
	}
}
