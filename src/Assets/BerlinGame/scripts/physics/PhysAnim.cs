using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class PhysAnim : MonoBehaviour {
	public struct AnimObj {
		public string idStr;
		public bool isKinematic;
		public Transform trans;
		public Vector3[] positions;
		public Quaternion[] rotations;
		public float[] times;
	}
	public string folderPath = "Assets/BerlinGame/animation/physAnim/";
	public string animName;
	public float fps;
	public int numFramesMax;

	int numFramesRecorded;
	float startTime;
	float nextTime;
	bool isRecording;
	int frameId;
	int numAnimObjs;
	AnimObj[] animObjs;


	
	void Start () {
		InitRecording ();
		StartRecording();
	}
	void InitRecording () {
		Transform[] tempTrans = GetComponentsInChildren<Transform>();
		numAnimObjs = transform.childCount;
		Transform[] parTrans = new Transform[numAnimObjs];
		int cur = 0;
		//get all transforms which are children of this.transform
		foreach (Transform trans in tempTrans) {
			if (trans.parent != transform)
				continue;
			parTrans [cur++] = trans;
		}
		animObjs = new AnimObj[numAnimObjs];
		for(int i = 0; i < numAnimObjs; i++) {
			AnimObj ao = new AnimObj();
			ao.positions = new Vector3[numFramesMax];
			ao.rotations = new Quaternion[numFramesMax];
			ao.times = new float[numFramesMax];
			ao.idStr = parTrans [i].gameObject.name;
			ao.trans = parTrans [i];
			if (ao.trans.GetComponent <Rigidbody2D>() != null) {
				ao.isKinematic = ao.trans.GetComponent <Rigidbody2D>().isKinematic;
			}
			else {
				ao.isKinematic = false;
			}
			animObjs [i] = ao;
		}
	}
	void StartRecording() {
		isRecording = true;
		startTime = Time.time;
		nextTime = startTime;
		frameId = 0;
	}

	void LateUpdate () {
		if (!isRecording)
			return;

		if (Input.GetKeyDown ("return")) {
			numFramesRecorded = frameId;
			EndRecording();
			return;
		}

		if (Time.time > nextTime) {
			RecordNextFrame();
		}
	}

	void RecordNextFrame() {
		float curTime = Time.time - startTime;
		for(int i = 0; i < numAnimObjs; i++) {
			AnimObj ao = animObjs[i];
			ao.positions [frameId] = ao.trans.localPosition;
			ao.rotations [frameId] = ao.trans.localRotation;
			ao.times [frameId] = curTime;
		}
		frameId++;
		nextTime = Time.time + 1 / fps;
		if (frameId >= numFramesMax) {
			numFramesRecorded = numFramesMax;
			EndRecording();
		}
	}

	void EndRecording() {
		SetPhysics (false);
		isRecording = false;
		AnimationClip clip = CreateClip();
#if UNITY_EDITOR
		AssetDatabase.CreateAsset(clip, folderPath + animName + ".anim");
#endif
	}
	AnimationClip CreateClip() {
		AnimationClip clip = new AnimationClip();
		print ("numFrames recorded " + numFramesRecorded + "msg raised by gameObj named: " + gameObject.name);




		for(int j = 0; j < numAnimObjs; j++) {
			AnimObj ao = animObjs[j];

			Keyframe[] keyFramesPosX = new Keyframe[numFramesRecorded];
			Keyframe[] keyFramesPosY = new Keyframe[numFramesRecorded];
			Keyframe[] keyFramesPosZ = new Keyframe[numFramesRecorded];
			Keyframe[] keyFramesRotX = new Keyframe[numFramesRecorded];
			Keyframe[] keyFramesRotY = new Keyframe[numFramesRecorded];
			Keyframe[] keyFramesRotZ = new Keyframe[numFramesRecorded];
			Keyframe[] keyFramesRotW = new Keyframe[numFramesRecorded];

			for(int i = 0; i < numFramesRecorded; i++) {
				keyFramesPosX[i] = new Keyframe(ao.times[i], ao.positions[i].x);
				keyFramesPosY[i] = new Keyframe(ao.times[i], ao.positions[i].y);
				keyFramesPosZ[i] = new Keyframe(ao.times[i], ao.positions[i].z);
				keyFramesRotX[i] = new Keyframe(ao.times[i], ao.rotations[i].x);
				keyFramesRotY[i] = new Keyframe(ao.times[i], ao.rotations[i].y);
				keyFramesRotZ[i] = new Keyframe(ao.times[i], ao.rotations[i].z);
				keyFramesRotW[i] = new Keyframe(ao.times[i], ao.rotations[i].w);
			}
			AnimationCurve curvPosX = new AnimationCurve(keyFramesPosX);
			AnimationCurve curvPosY = new AnimationCurve(keyFramesPosY);
			AnimationCurve curvPosZ = new AnimationCurve(keyFramesPosZ);
			AnimationCurve curvRotX = new AnimationCurve(keyFramesRotX);
			AnimationCurve curvRotY = new AnimationCurve(keyFramesRotY);
			AnimationCurve curvRotZ = new AnimationCurve(keyFramesRotZ);
			AnimationCurve curvRotW = new AnimationCurve(keyFramesRotW);
			for(int i = 0; i < numFramesRecorded; i++) {
				curvPosX.SmoothTangents(i, 0);
				curvPosY.SmoothTangents(i, 0);
				curvPosZ.SmoothTangents(i, 0);
				curvRotX.SmoothTangents(i, 0);
				curvRotY.SmoothTangents(i, 0);
				curvRotZ.SmoothTangents(i, 0);
				curvRotW.SmoothTangents(i, 0);
			}
			
			clip.SetCurve(ao.idStr, typeof(Transform),  "localPosition.x", curvPosX);
			clip.SetCurve(ao.idStr, typeof(Transform),  "localPosition.y", curvPosY);
			clip.SetCurve(ao.idStr, typeof(Transform),  "localPosition.z", curvPosZ);
			clip.SetCurve(ao.idStr, typeof(Transform),  "localRotation.x", curvRotX);
			clip.SetCurve(ao.idStr, typeof(Transform),  "localRotation.y", curvRotY);
			clip.SetCurve(ao.idStr, typeof(Transform),  "localRotation.z", curvRotZ);
			clip.SetCurve(ao.idStr, typeof(Transform),  "localRotation.w", curvRotW);
		}
		return clip;
	}

	///call at the end for recording
	void SetPhysics(bool physicsFlag) {

		for(int i = 0; i < numAnimObjs; i++) {
			AnimObj ao = animObjs[i];
			Transform trans = ao.trans;
			if (trans.GetComponent <Collider2D>() != null) {
				trans.GetComponent <Collider2D>().enabled = physicsFlag;
			}
			if (trans.GetComponent <Rigidbody2D>() != null && !ao.isKinematic) {
				trans.GetComponent <Rigidbody2D>().isKinematic = !physicsFlag;
			}
		}
		if (GetComponent <Animation>() != null) {
			GetComponent <Animation>().enabled = !physicsFlag;
		}
	}

}
