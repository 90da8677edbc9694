/*
 * Base for menu actions; Execute does nothing here, and subclasses override it.
 */
using Helper.Utilities;
using UnityEngine;

namespace Helper.UI
{
	public class MenuAction : MonoBehaviour 
	{
		public virtual void Execute() { }
	}
}
