/*
 * Changes the player's vehicle type, facing, animation, pause or overlay animation once a ground
 * collider enters, after delay seconds. Each use flag enables one independent action in
 * TriggerAction, all applied on the first run only through isConsumed, after which the trigger
 * deactivates. Reset clears the flag and sets the optional feedback Spine object back to this
 * trigger's vehicType animation.
 */
using UnityEngine;
using Spine.Unity;
using SVGImporter;

public class VehicTrig : Trig {

	public float delay;
	[Space(10)]
	public bool useSetType;
	public VehicType vehicType;
	public GameObject feedbackSpineObj;
	[Space(10)]
	public bool useSetDisplayDir;
	public float distplayDir = 1;
	[Space(10)]
	public bool useSetAnimation;
	public string animString;
	[Space(10)]
	public bool useAsPause;
	public float pauseTime;

	private bool isConsumed;


	// working on pingu itself
	[Space(10)]
	public bool useAnimOverlay;
	public string animStr;


	void Start () {
		if (GetComponent<SVGRenderer>() != null ){
			GetComponent<SVGRenderer>().enabled= GameMg.inst.debug_ShowTrigs;
		}
	}

	public override void OnTriggerEnter2D (Collider2D triggeringColl) {
		if (triggeringColl.name=="GroundCollider"){
			// Repeated entries schedule repeated calls; isConsumed discards all but the first.
			Invoke("TriggerAction", delay);
		}
	}


	void TriggerAction (){
		if ( isConsumed == true ){
			return;
		}
		isConsumed = true;

		if ( useSetType == true ){
			if (feedbackSpineObj!= null){
				SkeletonAnimation feedbackSkeleAnim = feedbackSpineObj.GetComponent<SkeletonAnimation>();
				Spine.AnimationState animState_feedback = feedbackSkeleAnim.AnimationState;
				// Read before SetVehicType, so the feedback shows the player's previous vehicle: a
				// player with type X loops the animation X_noPingu.
				string feedbackAnimStr = LevelMg.inst.player.vehicType + "_noPingu";
				animState_feedback.SetAnimation(0, feedbackAnimStr, true);
			}
			LevelMg.inst.player.SetVehicType( vehicType );
		}
		if ( useSetDisplayDir == true ){
			LevelMg.inst.player.SetDisplayDir( distplayDir );
		}
		if ( useSetAnimation == true ){
			// Plays on track 0 without looping.
			LevelMg.inst.player.anim.SetAnimation(0, animString, false);
		}
		if ( useAsPause == true ){
			LevelMg.inst.player.StartPause  ( pauseTime ); 

		}
		if ( useAnimOverlay == true ){
			LevelMg.inst.player.PlayAnimOverlay( animStr );
		}


		gameObject.SetActive(false); 
	}

	public override void Reset (){
		if (feedbackSpineObj!= null){
			SkeletonAnimation feedbackSkeleAnim = feedbackSpineObj.GetComponent<SkeletonAnimation>();
			Spine.AnimationState animState_feedback = feedbackSkeleAnim.AnimationState;
			// Uses this trigger's own vehicType, not the player's, to build the looping feedback
			// animation name.
			string feedbackAnimStr = vehicType + "_noPingu";
			animState_feedback.SetAnimation(0, feedbackAnimStr, true);
		}
		isConsumed=false;
	}


}
