/*
 * Releases moving obstacles one by one at the offsets in spawnTimes, measured from the last
 * RestartSpawning. The whole cycle repeats once duration has passed since that start. StopAndReset
 * resets the obstacles, PauseAll pauses them, and StopSpawning leaves them moving.
 */
using UnityEngine;


public class ObstacsSpawner : MonoBehaviour {
	public MovingObstac[] movingObstacs;
	public float[] spawnTimes;

	[Space(20)]
	public GameObject spawnObj;
	public LayerMask groundMask;

	[Space(20)]
	public Trig whereIsTrigInfo;

	[HideInInspector]
	public Vector3 homePos;


	public float duration = 60;
	public float timeScale = 1;
	public float homeDir = -1;
	public float homeSpeed = 4;

	int objectCurs;
	Vector3 spawnPos;
	float startTime;
	bool doSpawn;
	int numObjs;

	void Start () {
		numObjs = spawnTimes.Length;
		spawnPos = spawnObj.transform.position;
	}

	public void StopAndReset() {
		doSpawn = false;
		foreach (MovingObstac obstac in movingObstacs) {
			obstac.Reset ();
		}
	}
	public void RestartSpawning() {
		startTime = Time.time;
		objectCurs = 0;
		doSpawn = true;
	}

	void Update () {
		if (!doSpawn)
				return;

		// This releases at most one obstacle per frame, and movingObstacs must be at least as long
		// as spawnTimes. With spawnTimes {0,2,5} and a duration of 60, the obstacles start after
		// 0, 2 and 5 s, and the cycle restarts at 60 s.
		if (objectCurs < numObjs) {
			float spawnTime = startTime + spawnTimes[objectCurs];
			if (Time.time > spawnTime) {
				movingObstacs[objectCurs].RestartMove(this);
				objectCurs++;
			}	
		}
		else if (Time.time > startTime + duration) {
			RestartSpawning();
		}
	}
	public void StopSpawning() {
		doSpawn = false;	
	}

	public void ReplaceSpawnPos(Vector3 pos) {
		spawnObj.transform.position = pos;
	}
	
	
	public void PauseAll() {
		doSpawn = false;			
		foreach (MovingObstac obstac in movingObstacs) {
			obstac.PauseMove();
		}
	}
}
