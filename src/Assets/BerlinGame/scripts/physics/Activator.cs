/*
 * Sets the listed rigidbodies to Dynamic after delay seconds, counted from Start when no activator
 * collider is set, or otherwise from when that collider enters this trigger.
 */
using UnityEngine;

public class Activator : MonoBehaviour {
	public float delay;
	public Collider2D activatorColl;
	public Rigidbody2D[] itemsToActivate;
	HingeJoint2D hinge;

	void Start () {
		if (activatorColl == null) {
			Invoke ("Activate", delay);
		}
	}

	public void OnTriggerEnter2D (Collider2D triggeringColl) {
		if (triggeringColl == activatorColl) {
			Invoke ("Activate", delay);
		}
	}

	void Activate() {
		foreach (Rigidbody2D rb in itemsToActivate) {
			rb.bodyType = RigidbodyType2D.Dynamic;
		}
	}
}
