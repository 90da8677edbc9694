/*
 * Moves each registered Wiggle's target toward a random local position and scale at its own
 * speeds, and picks a new random goal whenever one is reached. Invisible targets stay frozen. A
 * single updater is found or created on first access.
 */
using UnityEngine;
using System.Collections.Generic;

public class WiggleUpdater : MonoBehaviour
{
	static WiggleUpdater s_instance;
	public static WiggleUpdater instance
	{
		get {
			if(s_instance == null)
				s_instance = FindObjectOfType<WiggleUpdater>();
			if (s_instance == null)
				s_instance = new GameObject("Wiggle updater").AddComponent<WiggleUpdater>();
			return s_instance;
		}
	}

	// Made with the updater, so a Wiggle enabled before the updater's Awake can register.
	List<Params> m_objects = new List<Params>();

	public void AddObject(Wiggle obj)
	{
		m_objects.Add(new Params(obj));
	}
	public void RemoveObject(Wiggle obj)
	{
		int index = m_objects.FindIndex( (p) => p.obj == obj );
		if (index != -1)
			m_objects.RemoveAt(index);
	}

	void Update()
	{
		for (int i = 0; i < m_objects.Count; i++)
		{
			var item = m_objects[i];
			if (!item.obj.isVisible)
				continue;

			item.obj.moveTarget.localPosition = Vector3.MoveTowards(item.obj.moveTarget.localPosition, item.targetPosition, Time.deltaTime * item.obj.moveSpeed);
			item.obj.moveTarget.localScale = Vector3.MoveTowards(item.obj.moveTarget.localScale, item.targetScale, Time.deltaTime * item.obj.scaleSpeed);

			if (item.obj.moveTarget.localPosition == item.targetPosition)
				item.targetPosition = Random.insideUnitSphere * item.obj.moveMax;
			if (item.obj.moveTarget.localScale == item.targetScale)
				item.targetScale = Vector3.one + Random.insideUnitSphere * item.obj.scaleMax;

			// Params is a struct, so the updated goals must be written back into the list.
			m_objects[i] = item;
		}
	}

	struct Params
	{
		public readonly Wiggle obj;
		public Vector3 targetPosition;
		public Vector3 targetScale;

		public Params(Wiggle obj)
		{
			this.obj = obj;
			// Starting goals equal the current values, so new random goals are picked on the first
			// visible frame.
			this.targetPosition = obj.moveTarget.localPosition;
			this.targetScale = obj.moveTarget.localScale;
		}
	}
}
