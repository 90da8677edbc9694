/*
 * Starts a story from the file field through the scene's StoryManager as soon as the component
 * starts.
 */
using UnityEngine;
using FictionEngine.Engine;

public class FictionTest : MonoBehaviour
{
	public string file;

	StoryManager m_manager;

	public void Start()
	{
		m_manager = FindObjectOfType<StoryManager>();
		m_manager.Start(file, 0, 4);
	}
}
