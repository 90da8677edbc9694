// Stand-in for the Spine runtime's skeleton model (Skeleton, Slot, SlotData, ExposedList): colours kept per slot, nothing drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    [Serializable]
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items;
        public int Count;

        public ExposedList() : this(4) { }
        public ExposedList(int capacity) { Items = new T[Math.Max(capacity, 1)]; }

        public T this[int index]
        {
            get { if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException(nameof(index)); return Items[index]; }
            set { if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException(nameof(index)); Items[index] = value; }
        }

        public void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Items.Length * 2);
            Items[Count++] = item;
        }

        public IEnumerator<T> GetEnumerator() { for (int i = 0; i < Count; i++) yield return Items[i]; }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    [Serializable]
    public class SlotData
    {
        public int Index { get; }
        public string Name { get; }
        public SlotData(int index, string name) { Index = index; Name = name; }
    }

    [Serializable]
    public class Slot
    {
        public SlotData Data { get; }
        public float R = 1f, G = 1f, B = 1f, A = 1f;
        public Slot(SlotData data) { Data = data; }
        public override string ToString() { return Data.Name; }
    }

    [Serializable]
    public class Skeleton
    {
        public ExposedList<Slot> Slots { get; } = new ExposedList<Slot>();
        public float R = 1f, G = 1f, B = 1f, A = 1f;

        /// <summary>
        /// Unlike Spine, where a Skeleton is built from SkeletonData, this stub builds one slot per
        /// name given. Each slot's SlotData index is its position in that list.
        /// </summary>
        public Skeleton(params string[] slotNames)
        {
            foreach (string name in slotNames) Slots.Add(new Slot(new SlotData(Slots.Count, name)));
        }

        public Slot FindSlot(string slotName)
        {
            foreach (Slot slot in Slots) if (slot.Data.Name == slotName) return slot;
            return null;
        }

        public Color GetColor() { return new Color(R, G, B, A); }
    }
}
