/*
 * Follows the tracked player with an orthographic camera in LateUpdate through a free-move
 * rectangle. The player can move inside the rectangle without moving the camera, and the rectangle
 * is dragged along once the player leaves it. The camera sits at the rectangle's center, shifted
 * by a screen-relative offset, plus an optional decaying shake. The Observe coroutine takes over
 * for a while: it freezes the player, tweens to another object and back, and LateUpdate leaves the
 * camera alone meanwhile. Size, background color and the screen offset are tweened through
 * LeanTween value callbacks.
 */
using UnityEngine;
using System.Collections;
using InControl;

public class CameraMg : MonoBehaviour {

	private Rect freeMoveRect;
	protected float freeMoveX = 1.5f;
	protected float freeMoveY = 4;
	private float camPosZ = -10;
	private bool isFrozen;
	protected Vehicle target;
	private bool useFreeMove = true;
	[HideInInspector]
	public GameObject trackedObj;
	private Vector2 vehicScreenPos;
	private Vector2 dampVel;
	private Transform camTrans;
	private Camera cam;
	private Vector3 targPos;
	private bool isObserving;
	private float camSizeAfterObserve = 7;

	private float shakeDuration;
	private bool doFreeMoveReset;

	void Start () {
		trackedObj = GameObject.Find("Player").GetComponent<Vehicle>().gameObject;
		target = LevelMg.inst.player;
		camTrans = transform;
		cam = GetComponent<Camera>();
		camTrans.position = new Vector3 (freeMoveRect.center.x, freeMoveRect.center.y, camPosZ);
		// Negative values put the vehicle left of and below the screen center, because LateUpdate
		// subtracts this offset from the rectangle's center.
		SetVehicScreenPos (-0.7f, -0.6f, 0); // x schaltet die horizontale Position, y die vertikale
		InitFreeMove();
	}

	public void SetCamSize(float newSize, float tweenDur) {
		float startSize = cam.orthographicSize;
		LeanTween.value(gameObject, TweenCamSize, startSize, newSize, tweenDur).setEase(LeanTweenType.easeOutQuad); 
	}

	void TweenCamSize(float size) {
		cam.orthographicSize = size;
	}

	public void SetBgColor(Color newColor, float tweenDur) {
		Color oldColor = cam.backgroundColor;
		LeanTween.value(gameObject, TweenBgColor, oldColor, newColor, tweenDur).setEase(LeanTweenType.easeOutQuad); 
	}

	void TweenBgColor(Color color) {
		cam.backgroundColor = color;
	}

	public void SetVehicScreenPos(float vehicScreenPosX, float vehicScreenPosY, float tweenDur) {
		Vector2 targScreenPos = new Vector2 (vehicScreenPosX, vehicScreenPosY);
		LeanTween.value(gameObject, TweenVehicScreenPos, vehicScreenPos, targScreenPos, tweenDur).setEase(LeanTweenType.easeOutQuad);
	}

	void TweenVehicScreenPos(Vector2 screenPos) {
		LevelMg.inst.Log("x " + screenPos.x + " y  "+ screenPos.y + " ran " + Time.time, 1);
		vehicScreenPos = screenPos;
	}

	public void StartObserve(CamTrig camTrig) {
		// This is the size the out-tween ends on: the trigger's camSize when it asks for one,
		// otherwise the size from before the observation.
		camSizeAfterObserve = camTrig.useSetCamSize == true ? camTrig.camSize : cam.orthographicSize;

		float inTime = camTrig.inTweenDur;
		float observeTime = camTrig.observeDur;
		float outTime = camTrig.outTweenDur;
		// The debug flag shortens the observation to 0.1 s in, 0.5 s hold and 0.1 s out.
		if (GameMg.inst.debug_IngnoreObserve) {
			inTime = 0.1f;
			observeTime = 0.5f;
			outTime = 0.1f;
		}
		StartCoroutine(Observe(camTrig.objToObserve, camTrig.offset, camTrig.observeCamSize, observeTime, inTime, outTime));
	}

	public void SetFreeze(bool val ) {
		isFrozen = val;
	}

	public void Shake(float shakeDuration) {
		this.shakeDuration = shakeDuration;
	}

	public void InitFreeMove() {
		float freeMoveXMid = trackedObj.transform.position.x;
		float freeMoveYIn = trackedObj.transform.position.y;
		// The rectangle is freeMoveX wide and centered on the object's x, and its bottom edge sits
		// at the object's y, so the object starts on the lower edge with freeMoveY of room above
		// it.
		freeMoveRect = new Rect (freeMoveXMid - freeMoveX / 2, freeMoveYIn, freeMoveX, freeMoveY);
	}

	void LateUpdate () {
		if (isObserving) {
			return;
		}

		if (isFrozen) {
			return;
		}
			
		UpdateFreeMove();

		// vehicScreenPos is in half-screen units, because orthographicSize is half the view height
		// and, multiplied by aspect, half the width. Example: size 7, aspect 1.6 and x -0.7 give
		// an offset of -7.84, so the camera sits 7.84 right of the rectangle's center.
		float vehicOffsetX = vehicScreenPos.x * cam.orthographicSize * cam.aspect;
		float vehicOffsetY = vehicScreenPos.y * cam.orthographicSize;

		// The extra 0.75 moves the camera a further 0.75 units down.
		Vector2 targPos = freeMoveRect.center - new Vector2 ( vehicOffsetX, vehicOffsetY + 0.75f );
		camTrans.position = new Vector3 (targPos.x, targPos.y, camPosZ);

		// Shake maybe
		Vector3 shake = new Vector3(0, 0, 0);
		if ( shakeDuration > 0) {
			// The amplitude is proportional to the remaining duration, which falls at twice real
			// time. Shake(1) therefore lasts 0.5 s and fades from 0.5 units to nothing.
			shake = UnityEngine.Random.insideUnitSphere * 0.5f * shakeDuration;
 			shakeDuration -= 2.0f * Time.deltaTime;
			camTrans.position = new Vector3 (camTrans.position.x + shake.x, camTrans.position.y+ shake.y, camPosZ);
		}
	}

	public void StartFreeMoveReset() {
		doFreeMoveReset = true;
	}

	private void UpdateFreeMove() {
		float xDiffOvershot = 0;
		float targPointOnTrackedObjX = trackedObj.transform.position.x;
		// Only the overshoot past an edge moves the rectangle, so the object ends up exactly on
		// that edge and the camera follows without lag.
		if (targPointOnTrackedObjX > freeMoveRect.xMax ) {
			xDiffOvershot = targPointOnTrackedObjX - freeMoveRect.xMax ;
		} else if (targPointOnTrackedObjX <  freeMoveRect.xMin ) {
			xDiffOvershot = targPointOnTrackedObjX - freeMoveRect.xMin;
		}

		float yDiffOvershot = 0;
		float targPointOnTrackedObjY = trackedObj.transform.position.y;
		if (targPointOnTrackedObjY > freeMoveRect.yMax) {
			yDiffOvershot = targPointOnTrackedObjY - freeMoveRect.yMax;
		} else if (targPointOnTrackedObjY < freeMoveRect.yMin) {
			yDiffOvershot = targPointOnTrackedObjY - freeMoveRect.yMin;
		}

		if (Mathf.Abs (xDiffOvershot) > 0 || Mathf.Abs (yDiffOvershot) > 0) {
			freeMoveRect.center = new Vector2 ( freeMoveRect.center.x + xDiffOvershot, freeMoveRect.center.y + yDiffOvershot) ;
		}


		// The reset slides the rectangle's center at 10 units per second toward a point
		// freeMoveY/2 above the player. It ends on the step where MoveTowards reaches the target's
		// y, which it returns exactly once the target is within reach.
		if ( doFreeMoveReset ) {
			Vector2 p0 = freeMoveRect.center;
			Vector2 p1 = (Vector2) LevelMg.inst.player.transform.position + Vector2.up *  freeMoveY /2 ;
			Vector2 p2 = Vector2.MoveTowards (p0, p1, 10 * Time.deltaTime);
			if ( p2.y == p1.y ) {
				doFreeMoveReset = false;
			}
			else {
				freeMoveRect.center = p2;
			}
		}
	}

	/// <summary>
	/// This stops every coroutine on this component, Observe included. The player is unfrozen only
	/// if an observation was actually interrupted, which balances the Freeze that Observe made.
	/// </summary>
	public void StopObserveInstantly() {
		StopAllCoroutines();
		if (isObserving) {
			isObserving = false;
			LevelMg.inst.player.Unfreeze();
		}
	}

	/// <summary>
	/// Runs three phases timed with Time.time. First it eases from the current position and size to
	/// the object plus offset. Then it holds on the object, recomputing the position each frame so
	/// a moving object stays in view. Finally it eases back to the start position and to
	/// camSizeAfterObserve. isObserving keeps LateUpdate out for the whole run.
	/// </summary>
	protected IEnumerator Observe(GameObject observedObj, Vector2 offset, float targCamSize, float observeDur, float inTweenDur, float outTweenDur) { 

		isObserving = true;

		LevelMg.inst.player.Freeze();

		float startTime = Time.time;
		Vector3 startPos = camTrans.position;
		float startCamSize = cam.orthographicSize;

		float fact;

		while ( (Time.time - startTime) < inTweenDur) {
			fact = (Time.time - startTime) / inTweenDur;
			fact = SineInOut (fact);

			targPos = new Vector3 (observedObj.transform.position.x + offset.x, observedObj.transform.position.y + offset.y, camPosZ);

			camTrans.position = Vector3.Lerp(startPos, targPos, fact);
			cam.orthographicSize = Mathf.Lerp(startCamSize, targCamSize, fact);

			yield return null;
		}

		startTime = Time.time;

		while ( (Time.time - startTime) < observeDur) {

			targPos = new Vector3 (observedObj.transform.position.x + offset.x, observedObj.transform.position.y + offset.y, camPosZ);
			camTrans.position = targPos;

			yield return null;
		}

		startTime = Time.time;

		while ( (Time.time - startTime) < outTweenDur) {
			fact = (Time.time - startTime) / outTweenDur;
			fact = SineInOut (fact);

			// The return tween starts from the last position of the hold phase, not from the
			// object's current position.
			camTrans.position = Vector3.Lerp(targPos, startPos, fact);
			cam.orthographicSize = Mathf.Lerp(targCamSize, camSizeAfterObserve, fact);

			yield return null;
		}

		isObserving = false; 

		LevelMg.inst.player.Unfreeze();
	}

	/// <summary>
	/// Eases 0..1 onto 0..1 with zero slope at both ends: 0 gives 0, 0.5 gives 0.5 and 1 gives 1.
	/// </summary>
	private static float SineInOut(float fact) {
		return -1.0f * (Mathf.Cos(Mathf.PI * fact) - 1.0f) / 2.0f;
	}
}
