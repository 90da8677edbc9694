using System;
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    public List<Item> m_items = new List<Item>();

    public event Action<Item> onAddItem;
    public event Action<Item> onRemoveItem;

    /// <summary>
    /// The held item, or null when the hands are empty.
    /// </summary>
    public Item GetItem()
    {
        if (m_items.Count == 0)
            return null;
        return m_items[m_items.Count - 1];
    }

    public void Remove()
    {
        Item item = GetItem();
        if (item == null)
            return;

        m_items.Remove(item);
        if (onRemoveItem != null)
            onRemoveItem(item);
    }

    /// <summary>
    /// Drops the held item, if any, and takes the given one.
    /// </summary>
    public void Switch(Item item)
    {
        Remove();

        m_items.Add(item);
        if (onAddItem != null)
            onAddItem(item);
    }
}
