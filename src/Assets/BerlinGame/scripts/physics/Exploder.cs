/*
 * Uses exploItems, or all child rigidbodies when that list is empty. It holds them unsimulated
 * until delay after Start, then pushes each one outward from sourcePoint with strengthFact and a
 * random torque.
 */
using UnityEngine;
using System.Collections.Generic;

public class Exploder : MonoBehaviour {
	public Transform sourcePoint;
	public float strengthFact;
	public float delay;
	public Rigidbody2D[] exploItems;
	
	List<Rigidbody2D> rbs;
	[Range(0,1)]
	public float torqueStrength;
	
	void Start () {
		rbs = new List<Rigidbody2D>();
		exploItems = (exploItems.Length > 0) ? exploItems : GetComponentsInChildren<Rigidbody2D>();
		foreach (Rigidbody2D rb in exploItems) {
			rb.simulated = false;
		}
		Invoke ("Explode", delay);
	}
	
	void Explode() {
	
		foreach (Rigidbody2D rb in exploItems) {
			rb.simulated = true;
			// An item sitting exactly on sourcePoint gets a zero direction after normalizing, so
			// it receives no force.
			Vector3 explosionDir = rb.gameObject.transform.position - sourcePoint.position;
			explosionDir = explosionDir.normalized;
			rb.AddForce (explosionDir * strengthFact, ForceMode2D.Impulse);
			// The torque is a random value in ±0.2 times torqueStrength times 500, which gives up
			// to ±100 at a torqueStrength of 1.
			float torqueDir = Random.Range(-0.2f, 0.2f);
			rb.AddTorque(torqueDir * torqueStrength*500, ForceMode2D.Impulse);
		}
	}
}
