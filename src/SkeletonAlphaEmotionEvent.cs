/*
 * Fades the alpha of chosen Spine skeleton slots between from and to as emotion progress rises;
 * Init picks the slots once from a bitmask.
 */
using UnityEngine;

using System.Collections.Generic;
using Spine.Unity;
using Spine;

public class SkeletonAlphaEmotionEvent : ProgressiveEmotionEvent {
	[Header("Renderer Properties")]
	public SkeletonRenderer skeletonRenderer;
	[SkeletonSlots]
	public long slots;
	
	public bool useStartAlphaValue = true;
	[ConditionalHide("useStartAlphaValue", hideInInspector = true, inverse = true)]
	public float from = 1;
	public float to;
	
	private List<Slot> m_slots;

	private void Reset() {
		skeletonRenderer = transform.GetNearestComponent<SkeletonRenderer>();
	}
	
	public override void Init() {
		m_slots = new List<Slot>();
		for (int i = 0; i < skeletonRenderer.Skeleton.Slots.Count; i++) {
			// Bit i of slots selects slot i; for example, slots = 5 (binary 101) picks slots 0 and
			// 2.
			if (((slots >> i) & 1) == 1) {
				m_slots.Add(skeletonRenderer.Skeleton.Slots.Items[i]);
			}
		}
		
		if (useStartAlphaValue) {
			// The start alpha is the whole skeleton's alpha, while each update writes the alpha of
			// every chosen slot.
			from = skeletonRenderer.Skeleton.A;
		}
	}
	
	protected override void OnProgressUpdate(float progress) {
		float val = Mathf.Lerp(from, to, progress);
		for (int i = 0; i < m_slots.Count; i++) {
			m_slots[i].A = val;
		}
	}

	public override string ToString() {
		string text = string.Empty;
		if (skeletonRenderer) {
			text += base.ToString() + skeletonRenderer.name;
		}
		return text;
	}

}
