/*
 * Drives a Spine-animated character that is parented under another object. It mirrors the
 * character to face a direction, plays or freezes track-0 animations named after FleerAnim values,
 * and turns Spine animation events into sound effects while the mesh is visible. Start caches the
 * animation state that the play methods use, so it must run before them.
 */
using UnityEngine;
using System;
using Spine.Unity;
using Spine;
using AnimationState = Spine.AnimationState;
using TrackEntry = Spine.TrackEntry;
using Event = Spine.Event;

public class Badguy : MonoBehaviour {

	public SkeletonAnimation spineComponent;
	[HideInInspector]
	public AnimationState anim;

	void Start () {
		anim = spineComponent.state;
		anim.Event += HandleSpineEvent;
	}

	public void SetParent(Transform parent, float dir) {
		
		transform.SetParent(parent);
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;

		Vector3 loc = transform.localScale;
		// The absolute x scale is taken first, so repeated calls never flip twice: an x scale of
		// 0.5 with dir -1 gives -0.5, and dir 1 gives 0.5 again.
		transform.localScale = new Vector3(Mathf.Abs(loc.x) * dir, loc.y, loc.z);
	}

	public void PlayStill(FleerAnim animToPlay) {
		TrackEntry track = anim.SetAnimation (0, animToPlay.ToString(), true);
		track.TimeScale = 0;
	}

	public void PlayAnim(FleerAnim firstAnim, bool loopFlag, FleerAnim secondAnim) {
		if (firstAnim != FleerAnim.None) {
			anim.SetAnimation (0, firstAnim.ToString (), loopFlag);
		}

		if ( loopFlag == false && secondAnim != FleerAnim.None ) {
			anim.AddAnimation (0, secondAnim.ToString (), true, 0);
		}
	}

	void HandleSpineEvent (Spine.TrackEntry trackEntry, Event e) {

		MeshRenderer mr = spineComponent.GetComponent<MeshRenderer>() ;
		if ( mr.isVisible == true ) {
			// Each Spine event name must match a SoundId member, or Enum.Parse throws.
			SoundId soundId = (SoundId) Enum.Parse( typeof(SoundId), e.Data.name ) ;
			SoundMg.inst.PlayFxSound( soundId, 0.95f, 0 ) ;
		}
	}
}
