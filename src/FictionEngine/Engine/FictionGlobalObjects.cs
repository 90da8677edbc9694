using System;
using System.Collections.Generic;
using UnityEngine;

namespace FictionEngine.Engine
{
	public class FictionGlobalObjects : FictionStateObject
	{
		static FictionGlobalObjects m_instance;

		public static FictionGlobalObjects instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = new GameObject("Fiction Global Objects").AddComponent<FictionGlobalObjects>();
				}
				return m_instance;
			}
		}
		
		private List<int> m_tags;
		private Dictionary<int, int> m_counters;
		private PlayersMask m_mask;
		
		private Story m_currentStory = null;
		
		private void Awake()
		{
			// In charge of not destroying itself and being
			// unique in this scene
			if (m_instance == null)
			{
				m_instance = this;
				DontDestroyOnLoad(this.gameObject);
			}
			else
			{
				DestroyImmediate(this.gameObject);
				return;
			}
			
			m_currentStory = Story.current;
			
			m_tags = new List<int>();
			m_counters = new Dictionary<int, int>();

			m_mask = new PlayersMask();
			m_mask.value = -1;
		}

		protected override void OnNewStory(Story story)
		{
			base.OnNewStory(story);
			
			m_currentStory = story;
			m_currentStory.AddTags(m_tags.ToArray(), m_mask);
			
			foreach (KeyValuePair<int, int> pair in m_counters)
			{
				m_currentStory.AddCounter(pair.Key, pair.Value, false);
			}
		}

		/// <summary>Get the global tags array</summary>
		public int[] GetTags()
		{
			return m_tags.ToArray();
		}
	
		/// <summary>Get the global counters</summary>
		public Dictionary<int, int> GetCounters()
		{
			return new Dictionary<int, int>(m_counters);
		}
		
		/// <summary>Check if a tag is within the global tags</summary>
		public bool ContainsTag(int tag)
		{
			return m_tags.Contains(tag);
		}

		/// <summary>Add some global tags</summary>
		public void AddTags(int[] tags)
		{
			for (int i = 0; i < tags.Length; i++)
			{
				if (!m_tags.Contains(tags[i]))
				{
					m_tags.Add(tags[i]);
				}
			}
			
			// Adding solely to the current story is not enough
			// because we can add global objects even outside stories
			if(m_currentStory != null)
			{
				m_currentStory.AddTags(tags, m_mask);
			}
		}

		/// <summary>Remove some global tags</summary>
		public void RemoveTags(int[] tags)
		{
			for (int i = 0; i < tags.Length; i++)
			{
				m_tags.Remove(tags[i]);
			}
			
			if(m_currentStory != null)
			{
				m_currentStory.RemoveTags(tags, m_mask);
			}
		}
		
		/// <summary>Clear all global tags and counters at once</summary>
		public void ClearAllTagsAndCounters()
		{
			RemoveTags(m_tags.ToArray());
			foreach (int counter in new List<int>(m_counters.Keys))
				RemoveCounter(counter);
			m_counters.Clear();
		}
		
		/// <summary>Check if a counter is within the global counters</summary>
		public bool ContainsCounter(int counter)
		{
			return m_counters.ContainsKey(counter);
		}

		public void UpdateCounter(int counter, int value, bool valueIsCounter, char operatorToUse)
		{
			// A counter value is read from the current story, else from the global counters.
			if (valueIsCounter)
			{
				int referenced;
				if (m_currentStory == null || !m_currentStory.counters.GetCountervalue(value, out referenced))
					m_counters.TryGetValue(value, out referenced);
				value = referenced;
				valueIsCounter = false;
			}

			if (!ContainsCounter(counter))
			{
				m_counters.Add(counter, value);
			}
			else
			{
				switch (operatorToUse)
				{
					case '=':
						m_counters[counter] = value;
						break;
					case '+':
						m_counters[counter] += value;
						break;
					case '-':
						m_counters[counter] -= value;
						break;
					case '*':
						m_counters[counter] *= value;
						break;
					case '÷':
						m_counters[counter] /= value;
						break;
				}
			}
			
			// Adding solely to the current story is not enough
			// because we can add global objects even outside stories
			if(m_currentStory != null)
			{
				m_currentStory.UpdateCounter(counter, value, valueIsCounter, operatorToUse);
			}
		}
		
		/// <summary>Remove a global counter</summary>
		public void RemoveCounter(int counter)
		{
			m_counters.Remove(counter);

			if(m_currentStory != null)
			{
				m_currentStory.RemoveCounter(counter);
			}
		}
		
		/// <summary>Remove all global tags and counters from the current story, and clear all values</summary>
		public void Clear()
		{
			if(m_currentStory != null)
			{
				m_currentStory.RemoveTags(m_tags.ToArray(), m_mask);
				foreach (KeyValuePair<int, int> pair in m_counters)
				{
					m_currentStory.RemoveCounter(pair.Key);
				}
			}
			
			m_tags.Clear();
			m_counters.Clear();
		}
	}
}
