using ProtoBuf;
using System;
using FictionEngine.Engine;

namespace FictionEngine.Engine.Effects {
	[Serializable, ProtoContract]
	public class UpdateGlobalCounter : Effect {

		/// <summary>
		/// Use hash as variable ID.
		/// </summary>
		[ProtoMember(1)]
		public int hash {
			get;
			set;
		}

		/// <summary>
		/// Negative numbers
		/// Negative numbers have to be restricted by the story designer or you will get weird results (positive only counting for instance)
		/// </summary>
		[ProtoMember(2)]
		public int effectValue {
			get;
			set;
		}

		/// <summary>
		/// Set, Add or Subtract
		/// </summary>
		[ProtoMember(3)]
		public char operatorToUse {
			get;
			set;
		}

		/// <summary>
		/// Is useful the effect value is the value of a counter.
		/// </summary>
		[ProtoMember(4)]
		public bool valueIsCounter {
			get;
			set;
		}

		protected override void Behavior() {
			base.Behavior();
			FictionGlobalObjects.instance.UpdateCounter (hash, effectValue, valueIsCounter, operatorToUse);
		}

	}
}
