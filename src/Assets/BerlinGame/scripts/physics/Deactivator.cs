/*
 * Disables this object's collider delay seconds after Start.
 */
using UnityEngine;

public class Deactivator : MonoBehaviour {
	public float delay;
	HingeJoint2D hinge;
	Rigidbody2D rb;
	
	void Start () {
		rb = GetComponent<Rigidbody2D>();
		Invoke ("DeActivate", delay);
	}

	void Update () {
	
	}

	void DeActivate() {
		Collider2D coll = GetComponent<Collider2D>();
		coll.enabled = false;
	}
}
