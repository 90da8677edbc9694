/*
 * Base class for components that react to the story's lifecycle. While the component is enabled,
 * its six virtual hooks are subscribed to the matching events of the scene's StoryManager.
 * Subclasses override the hooks they need and call the base.
 */
using UnityEngine;

namespace FictionEngine.Engine
{
	/// <summary>
	/// A generic fiction states class that needs to be created for all
	/// behaviors that need to initialize fiction engine listeners.
	/// </summary>
	public abstract class FictionStateObject : MonoBehaviour
	{
		protected StoryManager manager
		{
			get;
			private set;
		}

		void OnEnable()
		{
			// The StoryManager is looked up on every enable. If there is none, no hooks fire, and
			// OnDisable skips unsubscribing. A subclass that declares its own OnEnable or
			// OnDisable would replace these as Unity's message.
			manager = FindObjectOfType<StoryManager>();
			if(manager != null)
			{
				manager.onNewStory += OnNewStory;
				manager.onSelect += OnSelect;
				manager.onMoveNext += OnMoveNext;
				manager.onInterruption += OnInterruption;
				manager.onKillStory += OnKillStory;
				manager.onEndStory += OnEndStory;
			}
		}

		void OnDisable()
		{
			if (manager != null)
			{
				manager.onNewStory -= OnNewStory;
				manager.onSelect -= OnSelect;
				manager.onMoveNext -= OnMoveNext;
				manager.onInterruption -= OnInterruption;
				manager.onKillStory -= OnKillStory;
				manager.onEndStory -= OnEndStory;
			}
		}

		protected virtual void OnNewStory(Story story)
		{

		}

		protected virtual void OnSelect(IFictionObject obj)
		{

		}

		protected virtual void OnMoveNext(IFictionObject[] objs, bool playerTurn)
		{

		}

		protected virtual void OnInterruption()
		{

		}

		protected virtual void OnKillStory()
		{

		}

		protected virtual void OnEndStory()
		{

		}
	}
}
