/*
 * Attaches props to humanoid bones of the Animator given to Init, keeping activesProps and
 * inactivesProps as a pool. Removing a prop only deactivates it and moves it to the inactive list.
 * AddProp reuses a pooled prop with the same bone and name before instantiating a new one. Props
 * are matched by GameObject name against the prefab's name.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropsManager : MonoBehaviour
{
	[System.Serializable]
	public class Prop {
		public Transform propTransform;
		public HumanBodyBones propParentBone;
		public Prop(Transform _propTransform, HumanBodyBones _propParentBone) {
			propTransform = _propTransform;
			propParentBone = _propParentBone;
		}
	}
	private Animator animator;
	public List<Prop> activesProps = new List<Prop>();
	public List<Prop> inactivesProps = new List<Prop>();

	public void Init(Animator _animator) {
		animator = _animator;
	}

	public void AddProp(GameObject prefab, HumanBodyBones propParentBone, Vector3 pos, Vector3 rot, bool removeOthers) {
		// GetBoneTransform returns null when the rig has no such bone, and then nothing is added.
		Transform propParentTransform = animator.GetBoneTransform(propParentBone);
		if (propParentTransform == null) return;
		bool alreadyExist = false;
		// Walks backwards so that RemoveAt does not skip entries. A prop on the same bone with the
		// prefab's name sets alreadyExist. With removeOthers, every other active prop is parked,
		// including props on other bones.
		for (int i = activesProps.Count-1; i >= 0; i--) {
			if (activesProps[i].propParentBone == propParentBone && activesProps[i].propTransform.gameObject.name == prefab.name)
				alreadyExist = true;
			else if (removeOthers) {
				activesProps[i].propTransform.gameObject.SetActive(false);
				inactivesProps.Add(activesProps[i]);
				activesProps.RemoveAt(i);
			}
		}
		if (alreadyExist) return;

		// The first pooled match is reparented under the bone, posed, reactivated and moved to the
		// active list.
		for (int i = 0; i < inactivesProps.Count; i++) {
			if (inactivesProps[i].propParentBone == propParentBone && inactivesProps[i].propTransform.gameObject.name == prefab.name) {
				inactivesProps[i].propTransform.SetParent(propParentTransform);
				inactivesProps[i].propTransform.localPosition = pos;
				inactivesProps[i].propTransform.localRotation = Quaternion.Euler(rot);
				inactivesProps[i].propTransform.gameObject.SetActive(true);
				activesProps.Add(inactivesProps[i]);
				inactivesProps.RemoveAt(i);
				return;
			}
		}

		GameObject instance = GameObject.Instantiate(prefab, propParentTransform);
		instance.transform.localPosition = pos;
		instance.transform.localRotation = Quaternion.Euler(rot);
		// Instantiate appends "(Clone)" to the name; resetting it lets later name matches find
		// this instance.
		instance.name = prefab.name;
		AddProp(instance.transform, propParentBone);
	}
	public void AddProp(Transform propTransform, HumanBodyBones propParentBone) {
		activesProps.Add(new Prop(propTransform, propParentBone));
	}
	public void RemoveAllProps() {
		for (int i = activesProps.Count-1; i >= 0; i--) {
			activesProps[i].propTransform.gameObject.SetActive(false);
			inactivesProps.Add(activesProps[i]);
			activesProps.RemoveAt(i);
		}
	}
	/// <summary>
	/// Parks every active prop on that bone, not just the first one.
	/// </summary>
	public void RemoveProp(HumanBodyBones parentBone) {
		for (int i = activesProps.Count-1; i >= 0; i--) {
			if (activesProps[i].propParentBone == parentBone) {
				activesProps[i].propTransform.gameObject.SetActive(false);
				inactivesProps.Add(activesProps[i]);
				activesProps.RemoveAt(i);
			}
		}
	}
}
