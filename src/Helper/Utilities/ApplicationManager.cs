/*
 * Persistent singleton that switches scenes behind a screen fade and ties master volume to that
 * fade. The getter creates a host object on first use, and Awake keeps the first instance across
 * loads while destroying later ones. LoadScene fades in, then either loads directly or shows a
 * "Loading" scene and streams the target asynchronously. The component stays enabled through the
 * transition so Update can follow the fader.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;
using System.Collections;
using UnityEngine.SceneManagement;

namespace Helper.Utilities
{
	public class ApplicationManager : MonoBehaviour
	{
		private static ApplicationManager m_instance;

		private AsyncOperation m_async;
		private AudioMixer m_audioMixer;

		public static ApplicationManager instance
		{
			get
			{
				if(m_instance == null)
					m_instance = new GameObject("Application").AddComponent <ApplicationManager>();

				return m_instance;
			}
		}

		public float progress { get { return m_async == null ? 0 : m_async.progress; } }

		private void Awake()
		{
			if(m_instance == null)
			{
				m_instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else
			{
				// Returning here skips the mixer load and disabling for duplicates.
				DestroyImmediate(gameObject);
				return;
			}

			m_audioMixer = Resources.Load <AudioMixer>("Default");
			enabled = false;
		}

		public void LoadScene(string name)
		{
			LoadScene(name, true);
		}

		public void LoadScene(string name, bool async)
		{
			enabled = true;

			PlaneFader.instance.FadeIn(0.5f, delegate
			{
				// Falls back to a direct load when no Loading scene can be loaded.
				if(async && Application.CanStreamedLevelBeLoaded("Loading"))
				{
					SceneManager.LoadScene("Loading");
					StartCoroutine(LoadSceneCoroutine(name));
				}
				else
				{
					SceneManager.LoadScene(name);
					Resources.UnloadUnusedAssets();
					GC.Collect();

					PlaneFader.instance.FadeOut(0.5f, delegate
					{
						enabled = false;
					});
				}
			}, true, true);
		}

		private IEnumerator LoadSceneCoroutine(string name)
		{
			// Waits one frame so the Loading scene finishes loading before the async load begins.
			yield return null;

			m_async = SceneManager.LoadSceneAsync(name);

			yield return m_async;

			Resources.UnloadUnusedAssets();
			GC.Collect();

			PlaneFader.instance.FadeOut(1, delegate
			{
				enabled = false;
			});
		}

		private void OnDisable()
		{
			// Restores full volume once the transition ends and the component is disabled.
			if(m_audioMixer != null)
				m_audioMixer.SetFloat("MasterVolume", 0);
		}

		private void Update()
		{
			if(m_audioMixer == null)
				return;

			// Maps fader progress to decibels: progress 0 gives 0 dB, 0.5 gives -40 dB, and 1
			// gives -80 dB.
			m_audioMixer.SetFloat("MasterVolume", Mathf.Lerp(-80, 0, 1 - PlaneFader.instance.progress));
		}
	}
}
