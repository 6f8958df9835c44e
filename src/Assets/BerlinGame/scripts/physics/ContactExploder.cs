/*
 * Collects the rigidbodies on this object and its children and keeps the child bodies unsimulated.
 * After delay, counted from Start or from exploCollider entering, it turns them on and pushes each
 * one away from exploOrigin, or toward it when invertToImplosion is set.
 */
using UnityEngine;

public class ContactExploder : MonoBehaviour {
	public Transform exploOrigin;
	public float strengthFact;
	public float delay;
	public bool invertToImplosion;

	public Collider2D exploCollider;

	Rigidbody2D[] exploItems;

	[Range(0,1)]
	public float torqueStrength;
	
	void Start () {
		exploItems = GetComponentsInChildren<Rigidbody2D>();

		foreach (Rigidbody2D rb in exploItems) {
			if (rb.gameObject != gameObject) {
				rb.simulated = false;
			}
		}

		if (exploCollider == null) {
			Invoke ("Explode", delay);
		}
	}

	public void OnTriggerEnter2D (Collider2D triggeringColl) {
		if (triggeringColl == exploCollider) {
			Invoke ("Explode", delay);
		}
	}

	void Explode() {
	
		foreach (Rigidbody2D rb in exploItems) {
			if (rb.gameObject != gameObject) {
				rb.simulated = true;

				Vector3 dirVec;
				if (invertToImplosion) {
					dirVec = exploOrigin.position - rb.transform.position;
				}
				else {
					dirVec = rb.transform.position - exploOrigin.position;
				}

				dirVec = dirVec.normalized;
				rb.AddForce (dirVec * strengthFact, ForceMode2D.Impulse);
				// The torque is a random value in ±20 times torqueStrength times 10, so a
				// torqueStrength of 1 gives up to ±200.
				float torqueDir = Random.Range(-20f, 20f);
				rb.AddTorque(torqueDir * torqueStrength*10, ForceMode2D.Impulse);
			}
			else {
				// The object's own body is in the list because GetComponentsInChildren includes
				// the object itself. It is switched off together with its collider instead of
				// being launched.
				GetComponent<Rigidbody2D> ().simulated = false;
				GetComponent<Collider2D> ().enabled = false;
			}
		}
	}
}
