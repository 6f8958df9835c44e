/*
 * After delay, counted from Start or from activatorColl entering the trigger, disables every
 * listed collider, or enables them instead when useAsEnabler is set. Each new entry of the
 * activator schedules another call.
 */
using UnityEngine;

public class CollKiller : MonoBehaviour {
	public float delay;
	public Collider2D activatorColl;
	public Collider2D[] itemsToKill;
	public bool useAsEnabler;
	
	void Start () {		
		if (activatorColl == null) {
			Invoke ("KillColls", delay);
		}

	}
	
	public void OnTriggerEnter2D (Collider2D triggeringColl) {
		if (triggeringColl == activatorColl) {
			Invoke ("KillColls", delay);
		}
	}
	void KillColls() {
		foreach (Collider2D coll in itemsToKill) {
			if (useAsEnabler) {
				coll.enabled = true;
			}
			else {
				coll.enabled = false;				
			}
		}		
	}
}
