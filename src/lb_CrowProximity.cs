/*
 * Whenever a collider tagged lb_bird enters this object's trigger, sends that collider's
 * GameObject a CrowIsClose message.
 */
using UnityEngine;

public class lb_CrowProximity : MonoBehaviour {
	
	void OnTriggerEnter (Collider col) {
		if(col.tag == "lb_bird")
		{
			col.SendMessage("CrowIsClose");
		}
	}
}
