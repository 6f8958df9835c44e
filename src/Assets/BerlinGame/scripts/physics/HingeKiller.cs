/*
 * Disables the assigned hinge joint delay seconds after Start.
 */
using UnityEngine;

public class HingeKiller : MonoBehaviour {
	public float delay;
	public HingeJoint2D hinge;
	
	void Start () {
		Invoke ("KillHinge", delay);
	}

	void Update () {
	
	}
	
	void KillHinge() {
		hinge.enabled = false;
	}
}
