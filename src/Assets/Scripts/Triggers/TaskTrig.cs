/*
 * Fires one game event when a named player collider enters: coin collection, death, task end or
 * picking up a shit object. OnTriggerEnter2D filters by collider name and commandType,
 * TriggerAction runs the event once, guarded by isConsumed, and Reset clears that flag and moves a
 * CollectShit parent back to the position saved in Awake.
 */
using UnityEngine;
using SVGImporter;

public class TaskTrig : Trig {

	[HideInInspector]
	public enum CommandType{CollectCoin, Death, TaskEnd, CollectShit}
	public CommandType commandType;

	public float delay;
	public SoundId sound;

	[HideInInspector]
	public enum DeathAnim{None, Ballon_dead, Boat_dead,  Cleaner_dead,  Roller_dead,  Roller_dead2,  Roller_dead3,  Roller_deadkompact,  Roller_aah,  Walk_dead,  }

	public DeathAnim deathAnim = DeathAnim.Roller_deadkompact;


	[Space(10)]
	public bool checkGround = true;
	/// <summary>
	/// Parent position captured in Awake; Reset restores it for CollectShit triggers.
	/// </summary>
	private Vector3 homePos;
	public bool checkTop;

	/// <summary>
	/// Set after the first TriggerAction, so later entries do nothing until Start or Reset clears
	/// it.
	/// </summary>
	[Space(10)]
	[HideInInspector]
	public bool isConsumed;

	private GameObject suckerSlot;

	void Awake(){
		homePos = transform.parent.position;
	}



	void Start () {
		// The sprite stays hidden unless trigger debugging is on; coin triggers are shown either
		// way.
		if (GetComponent<SVGRenderer>() != null ){
			bool show=false;
			if ( GameMg.inst.debug_ShowTrigs ){
				show = true;
			}
			if ( commandType == CommandType.CollectCoin){
				show = true;
			}
			GetComponent<SVGRenderer>().enabled=show;
		}
		isConsumed = false;
	}

	public override void OnTriggerEnter2D (Collider2D triggeringColl) {
		if ( commandType == CommandType.CollectShit){
			if (triggeringColl.name == "ShitCollider"){
				print ("collision with shitcollider with me. i am type Collectshit");
				TriggerAction ( triggeringColl );
			}
		}else{
			// Top and ground checks are independent, so one entry of each can call TriggerAction
			// twice; isConsumed drops the second.
			if ( checkTop == true ){
				if (triggeringColl.name == "TopCollider"){
					TriggerAction ( triggeringColl );
				}
			}
			if ( checkGround == true ){
				if (triggeringColl.name=="GroundCollider"){
					TriggerAction ( triggeringColl );
				}
			}
		}
	}


	void TriggerAction (Collider2D triggeringColl){
		if ( isConsumed == true ){
			print ("no triggeraction because of isconsuemd");
			return;
		}
		switch( commandType ) {
			case CommandType.CollectCoin :
				GameMg.inst.OnCoinHit (0);

				ParticleSystem ps = LevelMg.inst.starPartics;
				ps.transform.position = transform.position; 
				ps.Play ();
				SoundMg.inst.PlayFxSound(SoundId.trig_belltree, 0.65f, 0);

				gameObject.SetActive(false); 
				break;
			case CommandType.Death :
				// The enum name is passed as a string, for example Roller_deadkompact by default.
				LevelMg.inst.OnDeath( deathAnim.ToString() ); 
				gameObject.SetActive(false); 
				break;		
			case CommandType.TaskEnd :
					LevelMg.inst.OnTaskEnd(); 
					gameObject.SetActive(false); 
					break;		
			// Unlike the other cases this trigger stays active, so only isConsumed blocks a
			// repeat; its parent is handed over with the entering collider's transform.
			case CommandType.CollectShit :
				SoundMg.inst.PlayFxSound(SoundId.fx_slurp, 1, 0);
				Transform slotTransform = triggeringColl.gameObject.transform;
				Transform shittransform = transform.parent; 
				LevelMg.inst.OnShitHit( slotTransform, shittransform ); 
				break;				
			default:
				break;
		}
		isConsumed = true;

	}

	public override void Reset (){
		isConsumed = false;
		if ( commandType == CommandType.CollectShit){
		   transform.parent.position = homePos; 
		}
	}
}
