/*
 * Slides an obstacle along x at the spawner's direction, speed and time scale, snapping it each
 * frame to ground found by a 10-unit raycast from 2 above. RestartMove must come first, since it
 * supplies the spawner and position. Reset returns it to its Awake position.
 */
using UnityEngine;


public class MovingObstac : MonoBehaviour {
	Vector3 homePos;
	ObstacsSpawner spawner;
	bool doMove;

	void Awake () {
		homePos = transform.position;
	}

	public void RestartMove(ObstacsSpawner spawner) {
		this.spawner = spawner;
		gameObject.SetActive (true);
		transform.position = spawner.spawnObj.transform.position;
		doMove = true;
	}

	public void PauseMove() {
		doMove = false;
	}

	public void Reset() {
		doMove = false;
		transform.position = homePos;
	}

	void Update () {
		if (!doMove)
			return;

		float moveX = spawner.homeDir * spawner.homeSpeed * spawner.timeScale * Time.deltaTime;
		Vector3 pos = transform.position + Vector3.right * moveX;
		RaycastHit2D hit = Physics2D.Raycast (pos + Vector3.up * 2, Vector2.down, 10, spawner.groundMask);
		if (hit) {
			pos.y = hit.point.y;
		}
		transform.position = pos;
	}
}
