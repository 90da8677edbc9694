/*
 * Finds components by depth-first search. GetComponentInChildrenRecursively checks the starting
 * object, then each child subtree in transform order, and returns the first match.
 * GetNearestComponent runs that search from the starting object and, if it fails, repeats it from
 * each ancestor up to the root. A match inside the object's own subtree therefore wins over one in
 * a sibling or uncle branch. Both return null when nothing matches.
 */
using UnityEngine;

/// <summary>
/// ComponentExtensions contains component extended method.
/// </summary>
public static class ComponentExtensions
{
	/// <summary>
	/// Gets the component in children recursively.
	/// </summary>
	/// <returns>The component T in the children (or sub children) if exists. Null otherwise.</returns>
	/// <param name="component">Component to start the search.</param>
	/// <typeparam name="T">The 1st generic type constraint of the component which we obtain in the children.</typeparam>
	public static T GetComponentInChildrenRecursively<T>(this Component component) where T : Component
	{
		// GetComponent looks only at this GameObject; the loop below handles descendants.
		T currentComponent = component.GetComponent<T>();
		
		// The implicit bool conversion of UnityEngine.Object also treats destroyed components as
		// missing.
		if(currentComponent)
		{
			return currentComponent;
		}

		// Iterating a Transform yields its direct children in order, and each child's whole
		// subtree is searched before the next child.
		foreach(Transform child in component.transform)
		{
			currentComponent = child.GetComponentInChildrenRecursively<T>();

			if (currentComponent)
			{
				return currentComponent;
			}
		}

		return null;
	}

	/// <summary>
	/// Gets the nearest component in the children hierarchy.
	/// Starts on the component and up parent.
	/// for each node, it searches in children recursively.
	/// </summary>
	/// <returns>The nearest component. Null if not found.</returns>
	/// <param name="component">Component to start the search.</param>
	/// <typeparam name="T">The 1st generic type constraint of the component which we obtain in the children.</typeparam>
	public static T GetNearestComponent<T>(this Component component) where T : Component
	{
		T foundComponent = component.GetComponentInChildrenRecursively<T>();
		
		if(foundComponent)
		{
			return foundComponent;
		}
		
		if(component.transform.parent)
		{
			// The parent's search covers this object's subtree again before it reaches the
			// siblings.
			return component.transform.parent.GetNearestComponent<T>();
		}
		
		return null;
	}
}
