/*
 * When run, this effect shows or hides the scene's force button, which it locates by path under
 * the root object named "Fiction Engine Objects".
 */
using ProtoBuf;
using System;
using UnityEngine;
using FictionEngine.Engine;

namespace FictionEngine.Engine.Effects {
	[Serializable, ProtoContract]
	public class SetForceButtonActive : Effect {

		/// <summary>
		/// Activate or deactivate the force button.
		/// </summary>
		[ProtoMember(1)]
		public bool value;
		
		protected override void Behavior() {
			base.Behavior ();
			GameObject forceButton = null;
			// A missing root makes GameObject.Find return null, and a missing child path makes
			// transform.Find return null; either one throws on the chained access and is logged
			// here.
			try {
				forceButton = GameObject.Find ("Fiction Engine Objects").transform.Find ("Buttons/Force Button").gameObject;
			} catch (NullReferenceException) {
				Debug.LogWarning("There is no force button in the current scene");
			}
			if (forceButton) {
				forceButton.SetActive (value);
			}
		}
	}
}
