/*
 * Base class whose virtual Reset and OnTriggerEnter2D do nothing unless overridden.
 */
using UnityEngine;
using SVGImporter;

public class Trig : MonoBehaviour {

	[HideInInspector]
	public TrigType trigType;

	public virtual void Reset(){

	}

	public virtual void OnTriggerEnter2D (Collider2D triggeringColl) {

	}

}
