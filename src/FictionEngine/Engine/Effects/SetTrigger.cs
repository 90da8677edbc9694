/*
 * Passes its inherited VPID, delay and id to the manager's SetTrigger when run.
 */
using FictionEngine.Engine;
using ProtoBuf;
using System;
namespace FictionEngine.Engine.Effects {

	[Serializable, ProtoContract]
	public class SetTrigger : AnimatorEffect {	
		protected override void Behavior () {
			base.Behavior();
			m_manager.SetTrigger(VPID, delay, id);
		}
	}
}
