/*
 * Subscribes each EmotionEvent item to one state hash and pushes the current value at Start, so
 * items begin in sync. It unsubscribes them on destroy.
 */
using UnityEngine;

public class StateEventCollection : Collection <EmotionEvent>
{
	public StateCollection collection = null;
	public int hash;

	void Start()
	{
		for (int i = 0; i < items.Length; i++)
		{
			items[i].Init();
			collection.AddListener(hash, items[i].OnValueChanged);
			items[i].OnValueChanged(collection.GetStateValue(hash));
		}
	}

	void OnDestroy()
	{
		if (!collection)
			return;
		for (int i = 0; i < items.Length; i++)
			collection.RemoveListener(hash, items[i].OnValueChanged);
	}
} 
