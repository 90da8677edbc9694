/*
 * Tints chosen Spine skeleton slots by blending between two colors as emotion progress rises; Init
 * picks the slots once from a bitmask.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;

public class SkeletonColorEmotionEvent : ProgressiveEmotionEvent {
	[Header("Renderer Properties")]
	public SkeletonRenderer skeletonRenderer;
	[SkeletonSlots]
	public long slots;
	public bool affectAlphaChannel;
	
	public bool useStartColor = true;
	[ConditionalHide("useStartColor", hideInInspector = true, inverse = true)]
	public Color from = Color.white;
	public Color to = Color.white;
	
	private List<Spine.Slot> m_slots;

	private void Reset() {
		skeletonRenderer = transform.GetNearestComponent<SkeletonRenderer>();
	}

	public override void Init() {
		m_slots = new List<Spine.Slot>();
		for (int i = 0; i < skeletonRenderer.Skeleton.Slots.Count; i++) {
			// Bit i of slots selects slot i; for example, slots = 6 (binary 110) picks slots 1 and
			// 2.
			if (((slots >> i) & 1) == 1) {
				m_slots.Add(skeletonRenderer.Skeleton.Slots.Items[i]);
			}
		}

		if (useStartColor) {
			// The start color is the skeleton's overall color, not the color of any single slot.
			from = skeletonRenderer.Skeleton.GetColor();
		}
	}
	
	protected override void OnProgressUpdate(float progress) {
		Color c = Color.Lerp(from, to, progress);
		for (int i = 0; i < m_slots.Count; i++) {
			m_slots[i].R = c.r;
			m_slots[i].G = c.g;
			m_slots[i].B = c.b;

			// Without affectAlphaChannel, each slot keeps its current alpha and only its RGB
			// channels change.
			if (affectAlphaChannel) {
				m_slots[i].A = c.a;
			}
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
