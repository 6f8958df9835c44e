/*
 * Each frame casts a 2D ray two units straight down against the collMask layers, and marks the hit
 * point with a red cross in the editor.
 */
using UnityEngine;

public class RaycastTest : MonoBehaviour {

	public LayerMask collMask;
	protected Vector3 hitPos;
	void Start() {

	}
	
	void Update() {
		// A miss leaves point at zero, so the cross is drawn at the world origin.
		RaycastHit2D ray = Physics2D.Raycast(transform.position, Vector2.down, 2, collMask);
		hitPos = new Vector3(ray.point.x, ray.point.y);
	}

	void OnDrawGizmos () {
		Gizmos.color = Color.red;
		float size = 0.2F;
		
		Gizmos.DrawLine (hitPos - (Vector3.up * size), hitPos + (Vector3.up * size));
		Gizmos.DrawLine (hitPos - (Vector3.left * size), hitPos + (Vector3.left * size));
	}
}
