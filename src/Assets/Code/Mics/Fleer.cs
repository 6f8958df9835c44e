/*
 * Moves a Spine-animated character that runs ahead of the player, using a SimplePfCtrl for ground
 * collision. Each FixedUpdate either moves it along a follow target, or computes a velocity from
 * the move mode, asks the controller for a legal move, translates by it and tilts the sprite
 * toward the ground slope. In Flee mode it accelerates to stay fleeDist ahead of the player in
 * fleeDir, and it switches idle, walk and run loops on track 0 with short delays so brief speed
 * changes don't flicker the animation. Track 1 plays one-shot jump and settle animations over that
 * loop. All animation names are built from the theme name.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using AnimationState = Spine.AnimationState;
using TrackEntry = Spine.TrackEntry;
using Event = Spine.Event;
using System;

public class Fleer : MonoBehaviour {

	[HideInInspector] 
	public FleerTheme theme = FleerTheme.ApeNofret;
	[HideInInspector] 
	public float fleeDist = 16;
	public float moveSpeed = 22;
	[HideInInspector] 
	public SimplePfCtrl controller;
	[HideInInspector] 
	public Vector2 velocity;
	private Vector2 moveAmount;
	private float velX;
	[HideInInspector]
	public float accel;
	private FleerMoveMode moveMode;
	private GameObject followAnimTarg;
	private float followAnimTweenDur = 1.0f;
	private Transform playerTrans;
	private float fleeDir = 1.0f;
	private const float fleeDistMin = 15.0f;
	private const float fleeDistMax = 25.0f;

	public SkeletonAnimation spineComponent;
	[HideInInspector]
	public AnimationState anim;
	[HideInInspector]
	public Skeleton skel;
	private float followStartTime;
	private bool doFollowAnim;
	private bool isIdle = true;
	private float idleStartTime;
	private bool isRunning = true;
	private float runningStartTime;

	void Start () {
		controller = GetComponent<SimplePfCtrl>();
		skel = spineComponent.skeleton;
		anim = spineComponent.state;
		anim.Event += HandleSpineEvent;
		playerTrans = LevelMg.inst.player.transform;
	}

	public void SetMoveMode(FleerMoveMode moveMode) {
		this.moveMode = moveMode;
		// Entering Idle clears both the flee speed and the velocity, so the fleer stops where it
		// stands.
		if ( moveMode == FleerMoveMode.Idle) {
			string animIdleStr = theme.ToString() + "_idle";
			anim.SetAnimation(0, animIdleStr, true);
			spineComponent.skeleton.SetAttachment("nofrex", null);
			velX = 0;
			velocity.x = 0;
			isIdle = true;
		}
	}

	public void SetMoveParams(float fleeDist, float moveSpeed) {
		this.fleeDist = fleeDist;
		this.moveSpeed = moveSpeed;
	}

	public void Teleport(Transform targ) {
		transform.position = targ.position;
	}

	public void SetTheme(FleerTheme theme) {
		this.theme = theme;
		controller.SetGroundMask(theme);
	}

	public void SetFleeDir(float dir) {
		// Only the sign of dir is kept for fleeing. The child's x scale is dir times 0.6, so dir
		// should be 1 or -1 to keep the size.
		fleeDir = Mathf.Sign(dir);
		Transform t = transform.Find("SpineFleer");
		t.transform.localScale = new Vector3(dir * 0.6f, 0.6f, 0.6f);
	}

	/// <summary>
	/// The velocity is overwritten, not added to. The jump plays once on track 1 and then fades to
	/// empty over 0.3 s, so the track-0 loop shows again.
	/// </summary>
	public void Boost(float boostX, float boostY, string animStr) {
		velocity.y = boostY;
		velocity.x = boostX;

		string animJumpStr = "x" + theme.ToString() + "_jump";
		anim.SetAnimation(1, animJumpStr, false);
		anim.AddEmptyAnimation(1, 0.3f, 0);

		spineComponent.skeleton.SetAttachment("nofrex", null);
		controller.DetachFromGround();
	}

	public void OnEnterGround() {

		// The xDogSwim theme skips the settle and walk animations on landing.
		if ( theme == FleerTheme.xDogSwim) {
			return;
		}

		if (moveMode == FleerMoveMode.Move || moveMode == FleerMoveMode.Idle) {
			string animSettleStr = "x" + theme.ToString() + "_settle";
			anim.SetAnimation(1, animSettleStr, false);
			anim.AddEmptyAnimation(1, 0.3f, 0);

			spineComponent.skeleton.SetAttachment("nofrex", null);
			string animStr = theme.ToString() + "_walk";
			// The walk loop is queued after whatever track 0 is playing, rather than cutting it
			// off.
			anim.AddAnimation(0, animStr, true, 0);
		}
	}

	public void OnExitGround() {
	}

	public void SetFleeAnim(string speedStr) {
		string animStr = theme.ToString() + "_" + speedStr;
	} 

	public void PlayAnim(FleerAnim firstAnim, bool loopFlag, FleerAnim secondAnim, bool showNofret) {

		if ( showNofret ) {
			skel.SetAttachment("nofrex", "nofrete");	
		}
		else {
			skel.SetAttachment("nofrex", null);		
		}

		if (firstAnim != FleerAnim.None) {
			anim.SetAnimation (0, firstAnim.ToString (), loopFlag);
		}

		if ( loopFlag == false && secondAnim != FleerAnim.None ) {
			anim.AddAnimation (0, secondAnim.ToString (), true, 0);
		}
	}

	void FixedUpdate () {
		
		// Follow mode replaces the movement entirely: while it runs there is no velocity,
		// collision or slope rotation.
		if ( doFollowAnim) {
			FollowAnim();
			return;
		}

		CalcVel();

		float maxSlopeAngle = 80;
		moveAmount = controller.GetLegalMove(velocity, transform.position.y, maxSlopeAngle);

		transform.Translate(moveAmount);

		RotateToSlope();
	}

	private void CalcVel() {

		if (controller.collInfo.isGrounded) {
			switch (moveMode) {
				case FleerMoveMode.Pause:
					velocity.x = 0;
					break;
				case FleerMoveMode.Move:
					velocity.x = moveSpeed * fleeDir;
					break;
				case FleerMoveMode.Flee:
					velocity.x = Flee ();
					break;
			}
		}
		else {
			// In the air, gravity of -42 per second squared is applied, then 4% damping each fixed
			// step. The damping also slows x, which keeps its last ground value.
			float gravity = -42;
			velocity.y += gravity * Time.deltaTime;
			velocity *= 0.96f;
		}
	}

	private float Flee() {

		// Beyond 30 units from the player, velX only decays, by 8% a step.
		float playerFleerDist = Vector2.Distance (playerTrans.position, transform.position);
		if (playerFleerDist < 30) {

			float fleeTargPoint = playerTrans.position.x + (fleeDist * fleeDir);
			float fleerX = transform.position.x;

			// The fleer accelerates only while its target point, fleeDist past the player in
			// fleeDir, is still ahead of it. Once it passes that point, velX decays by 4% a step.
			if (Mathf.Sign (fleeTargPoint - fleerX) == fleeDir) {

				// accFact is player speed / 8 clamped to 0.3..1, and fleeDistFact is the gap to
				// the target over fleeDist, clamped to 0..1. Example: fleeDist 16, gap 8 and
				// player speed 4 add 0.5*0.5*80 = 40 units per second per second. The result is
				// then clamped to ±20 and damped by 4%.
				float accFact = Mathf.Abs( LevelMg.inst.player.velTotal.magnitude ) / 8.0f;

				accFact = Mathf.Clamp (accFact, 0.3f, 1.0f);

				float fleeDistFact = Mathf.Abs(fleeTargPoint - fleerX) / fleeDist;
				fleeDistFact = Mathf.Clamp (fleeDistFact, 0, 1);

				velX += accFact * fleeDistFact * 80 * Time.deltaTime * fleeDir ;
				velX = Mathf.Clamp (velX, -20, 20);

				velX *= 0.96f;
			} else {
				velX *= 0.96f;
			}
		} else {
			velX *= 0.92f;
		}

		CheckForIdle ();
		if (isIdle == false) {
			CheckForRunning ();
		}

		// While idle, zero is returned but velX keeps changing, so the fleer walks again once velX
		// exceeds 3.
		return isIdle ? 0 : velX;
	}

	/// <summary>
	/// Below 3 for more than 0.8 s switches to idle; above 3 switches back to walk at once.
	/// idleStartTime of 0 marks that no timer is running.
	/// </summary>
	void CheckForIdle() {
		if (Mathf.Abs (velX) < 3 && isIdle == false) {

			if (idleStartTime == 0) {
				idleStartTime = Time.time;
			} else {
				float diff = Time.time - idleStartTime;

				if (diff > 0.8f) {
					isIdle = true;
					string animIdleStr = theme.ToString () + "_idle";
					anim.SetAnimation (0, animIdleStr, true);
					spineComponent.skeleton.SetAttachment ("nofrex", null);
					idleStartTime = 0;
				}
			}
		} else if (Mathf.Abs (velX) > 3 && isIdle == true) {
			isIdle = false;
			string animStr = theme.ToString () + "_walk";
			anim.SetAnimation (0, animStr, true);
			spineComponent.skeleton.SetAttachment ("nofrex", null);
		}
	}

	/// <summary>
	/// Above 5 for more than 0.7 s switches to run; below 5 returns to walk at once.
	/// runningStartTime of 0 marks that no timer is running.
	/// </summary>
	void CheckForRunning() {
		if (Mathf.Abs (velX) > 5 && isRunning == false) {

			if (runningStartTime == 0) {
				runningStartTime = Time.time;
			} else {
				float diff = Time.time - runningStartTime;

				if (diff > 0.7f) {
					isRunning = true;
					string animRunStr = theme.ToString () + "_run";
					anim.SetAnimation (0, animRunStr, true);
					spineComponent.skeleton.SetAttachment ("nofrex", null);
					runningStartTime = 0;
				}
			}
		} else if (Mathf.Abs (velX) < 5 && isRunning == true) {
			isRunning = false;
			string animStr = theme.ToString () + "_walk";
			anim.SetAnimation (0, animStr, true);
			spineComponent.skeleton.SetAttachment ("nofrex", null);
		}
	}

	public void StartFollowAnim(GameObject followAnimTarg, float tweenDur) {
		// Calls are ignored while already following, so the first target and start time stand
		// until StopFollowAnim.
		if (doFollowAnim) {
			return;
		}
		this.followAnimTweenDur = tweenDur;
		doFollowAnim = true;
		this.followAnimTarg = followAnimTarg;
		followStartTime = Time.time;
	}

	public void StopFollowAnim() {
		doFollowAnim = false;
	}

	/// <summary>
	/// Lerping from the current position with a growing factor closes in faster than a linear
	/// tween. After tweenDur the fleer sits exactly on the target and tracks it every step.
	/// Rotation is applied to the Spine child, blending from this object's rotation.
	/// </summary>
	void FollowAnim() {
		float diff = Time.time - followStartTime;
		if (diff < followAnimTweenDur) {
			float fact = diff / followAnimTweenDur;
			transform.position = Vector3.Lerp (transform.position, followAnimTarg.transform.position, fact);
			spineComponent.gameObject.transform.rotation = Quaternion.Slerp (transform.rotation, followAnimTarg.transform.rotation, fact);
		} else {
			transform.position = followAnimTarg.transform.position;
			spineComponent.gameObject.transform.rotation = followAnimTarg.transform.rotation;
		}
	}

	void RotateToSlope() {

		// The target tilt takes its sign from the negated x of the ground normal, so slopes facing
		// opposite ways tilt the sprite opposite ways. LerpAngle moves 10% per step toward it on
		// the ground, and 5% per step toward level in the air.
		float controllerNormalSign = Mathf.Sign(controller.collInfo.groundNormal.x);

		float newAng;
		float currAng;
		float targAng;
		float lerpFact;

		if ( controller.collInfo.isGrounded ) {
			targAng = controller.collInfo.groundAng * -controllerNormalSign;
			lerpFact = 0.1f;
		} else {
			targAng = 0;
			lerpFact = 0.05f;
		}

		GameObject spineGo = spineComponent.gameObject;
		currAng = spineGo.transform.localEulerAngles.z;
		newAng = Mathf.LerpAngle(currAng, targAng, lerpFact) ;
		spineGo.transform.localEulerAngles = Vector3.forward * newAng;
	}

	void HandleSpineEvent (Spine.TrackEntry trackEntry, Event e) {

		MeshRenderer mr = spineComponent.GetComponent<MeshRenderer>() ;
		if ( mr.isVisible == true ) {
			// Each Spine event name must match a SoundId member, or Enum.Parse throws. Sounds play
			// only while the mesh is visible to some camera.
			SoundId soundId = (SoundId) Enum.Parse( typeof(SoundId), e.Data.name ) ;
			SoundMg.inst.PlayFxSound( soundId, 0.75f, 0 ) ;
		}
	}
}
