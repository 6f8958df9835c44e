/*
 * After delay, counted from Start or from activatorColl entering the trigger, each listed body
 * gets an impulse of strengthFact along an angle, plus a torque impulse of torqueStrength.
 */
using UnityEngine;

public class Booster : MonoBehaviour {
	public Collider2D activatorColl;
	public float strengthFact;
	public float delay;
	public float torqueStrength;

	public Rigidbody2D[] exploItems;

	public bool useXAxisOfItem = true;
	public float dirAng = 90;

	void Start () {		
		if (activatorColl == null) {
			Invoke ("Boost", delay);
		}

	}
	

	public void OnTriggerEnter2D (Collider2D triggeringColl) {
		if (triggeringColl == activatorColl) {
			Invoke ("Boost", delay);
		}
	}

	void Boost() {
		foreach (Rigidbody2D rb in exploItems) {
			Vector3 explosionDir;
			// The angle is the item's own z rotation when useXAxisOfItem is set, otherwise dirAng.
			// For example, 90 degrees gives (0,1), which points straight up.
			float angDeg = useXAxisOfItem  ? rb.transform.eulerAngles.z : dirAng;
			explosionDir = new Vector3 (Mathf.Cos(angDeg *Mathf.Deg2Rad), Mathf.Sin(angDeg * Mathf.Deg2Rad),0);
			explosionDir = explosionDir.normalized;

			rb.AddForce (explosionDir * strengthFact, ForceMode2D.Impulse);
			rb.AddTorque(torqueStrength, ForceMode2D.Impulse);
		}
	}
}
