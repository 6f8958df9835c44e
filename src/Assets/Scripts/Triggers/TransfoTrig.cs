/*
 * Applies a jump boost and/or a teleport to the player after a ground collider enters and delay
 * seconds pass. Each entry schedules TriggerAction through Invoke, isConsumed lets only the first
 * run act, and Reset clears it.
 */
using UnityEngine;
using SVGImporter;

public class TransfoTrig : Trig {

	public float delay;
	public SoundId sound;

	[Header("JumpBoost")]

	public bool useAsBoost;
	public float boostX;
	public float boostY;


	[Header("Teleport")]
	public bool useAsTeleport;
	public Transform teleportTarg;
	public string animStr = "default";

	public bool keepVelocity = true;
	private bool isConsumed;

	void Start () {
		if (GetComponent<SVGRenderer>() != null ){
			GetComponent<SVGRenderer>().enabled= GameMg.inst.debug_ShowTrigs;
		}
	}

	public override void OnTriggerEnter2D (Collider2D triggeringColl) {
			if (triggeringColl.name=="GroundCollider"){

			// Every entry schedules its own call; any call after the first returns early.
			Invoke("TriggerAction", delay);
		}
	}


	void TriggerAction (){
		if ( isConsumed == true ){
			return;
		}
		isConsumed = true;
		if ( useAsBoost == true ){
			LevelMg.inst.player.Boost(boostX, boostY, animStr );

			if ( sound != SoundId.None ){
					SoundMg.inst.PlayFxSound(sound, 1, 0);
			}

		}
		if ( useAsTeleport == true ){
			Vector3 teleportPos = teleportTarg.transform.position;

			// Z is set to 0, ignoring the target's depth.
			LevelMg.inst.player.transform.position = new Vector3 (teleportPos.x, teleportPos.y, 0);

			if ( keepVelocity == false ){
				// Called only when velocity should not carry over.
				LevelMg.inst.player.StopComplete(); 
			}
		}
		gameObject.SetActive(false); 
	}

	public override void Reset(){
		isConsumed = false;
	}



}
