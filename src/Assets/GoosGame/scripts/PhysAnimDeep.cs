using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class PhysAnimDeep : MonoBehaviour
{

    public string  animName;
    public string folderPath  = "Assets/BerlinGame/animation/physAnim/";
    public float fps;

    public int     numFramesMax;
    int     numFramesRecorded;

    float startTime;
    float nextTime;
    bool isRecording;
    int frameId;

    int numAnimObjs;
    AnimObj[] animObjs;
	// Use this for initialization
	void Start ()
	{
	    InitRecording();
	    StartRecording();
	}

    void InitRecording()
    {
        Rigidbody2D[] bodies = GetComponentsInChildren<Rigidbody2D>();    
        numAnimObjs = bodies.Length;
        animObjs = new AnimObj[numAnimObjs];
        for (int i = 0; i < numAnimObjs; i++)
        {
            AnimObj animObj;
            animObj = new AnimObj();

            animObj.positions = new Vector3[numFramesMax];
            animObj.rotations = new Quaternion[numFramesMax];
            animObj.times = new float[numFramesMax];
            animObj.trans = bodies[i].transform;

            string idStr;
            if (bodies[i].transform.parent == this.transform)
            {
                idStr = bodies[i].gameObject.name;
            }
            else
            {
                idStr = bodies[i].transform.parent.gameObject.name + "/" + bodies[i].gameObject.name;
            }
            
            animObj.idStr = idStr; 

            animObjs[i] = animObj;

        }
    }

    void StartRecording()
    {
        isRecording = true;
        startTime = Time.time;
        nextTime = startTime;
        frameId = 0;
    }
	// Update is called once per frame
	void LateUpdate ()
	{
        if (!isRecording)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Return))
        {
            numFramesRecorded = frameId;
            EndRecording();
            return;
        }

	    if (Time.time > nextTime)
        {
            RecordNextFrame();
        }

	}

    void RecordNextFrame()
    {
        float timeStamp = Time.time - startTime;

        for (int i = 0; i < numAnimObjs; i++)
        {
            AnimObj animObj = animObjs[i];
            animObj.positions[frameId] = animObj.trans.localPosition;
            animObj.rotations[frameId] = animObj.trans.localRotation;
            animObj.times[frameId] = timeStamp;
        }

        frameId++;
        nextTime = Time.time + 1/fps;

        if (frameId >= numFramesMax)
        {
           numFramesRecorded = numFramesMax;
            EndRecording();
        }
    }

    void EndRecording()
    {
        SetPhysics(false);

        isRecording = false;
        AnimationClip animationClip = CreateClip();
#if UNITY_EDITOR
        AssetDatabase.CreateAsset(animationClip, folderPath + animName + ".anim");
#endif
    }

    AnimationClip CreateClip()
    {
        AnimationClip animationClip = new AnimationClip();
        print(@"numFrames recorded " + numFramesRecorded + "msg raised by gameObj named: " + this.gameObject.name);
        for (int i = 0; i < numAnimObjs; i++)
        {
            AnimObj animObj = animObjs[i];
            Keyframe[] keyframesX   = new Keyframe[numFramesRecorded];
            Keyframe[] keyframesY   = new Keyframe[numFramesRecorded];
            Keyframe[] keyframesZ   = new Keyframe[numFramesRecorded];
            Keyframe[] keyframesRotX   = new Keyframe[numFramesRecorded];
            Keyframe[] keyframesRotY   = new Keyframe[numFramesRecorded];
            Keyframe[] keyframesRotZ   = new Keyframe[numFramesRecorded];
            Keyframe[] keyframesRotW   = new Keyframe[numFramesRecorded];
            for (int j = 0; j < numFramesRecorded; j++)
            {
                keyframesX[j]    = new Keyframe(animObj.times[j], animObj.positions[j].x);
                keyframesY[j]    = new Keyframe(animObj.times[j], animObj.positions[j].y);
                keyframesZ[j]    = new Keyframe(animObj.times[j], animObj.positions[j].z);
                keyframesRotX[j] = new Keyframe(animObj.times[j], animObj.rotations[j].x);
                keyframesRotY[j] = new Keyframe(animObj.times[j], animObj.rotations[j].y);
                keyframesRotZ[j] = new Keyframe(animObj.times[j], animObj.rotations[j].z);
                keyframesRotW[j] = new Keyframe(animObj.times[j], animObj.rotations[j].w);
            }

            AnimationCurve animCurveX    = new AnimationCurve(keyframesX);
            AnimationCurve animCurveY    = new AnimationCurve(keyframesY);
            AnimationCurve animCurveZ    = new AnimationCurve(keyframesZ);
            AnimationCurve animCurveRotX = new AnimationCurve(keyframesRotX);
            AnimationCurve animCurveRotY = new AnimationCurve(keyframesRotY);
            AnimationCurve animCurveRotZ = new AnimationCurve(keyframesRotZ);
            AnimationCurve animCurveRotW = new AnimationCurve(keyframesRotW);


            for (int j = 0; j < numFramesRecorded; j++)
            {
                animCurveX.SmoothTangents(j, 0);
                animCurveY.SmoothTangents(j, 0);
                animCurveZ.SmoothTangents(j, 0);
                animCurveRotX.SmoothTangents(j, 0);
                animCurveRotY.SmoothTangents(j, 0);
                animCurveRotZ.SmoothTangents(j, 0);
                animCurveRotW.SmoothTangents(j, 0);
            }

            
            animationClip.SetCurve(animObj.idStr, typeof(Transform), "localPosition.x" , animCurveX);
            animationClip.SetCurve(animObj.idStr, typeof(Transform), "localPosition.y" , animCurveY);
            animationClip.SetCurve(animObj.idStr, typeof(Transform), "localPosition.z" , animCurveZ);
            animationClip.SetCurve(animObj.idStr, typeof(Transform), "localRotation.x" , animCurveRotX);
            animationClip.SetCurve(animObj.idStr, typeof(Transform), "localRotation.y" , animCurveRotY);
            animationClip.SetCurve(animObj.idStr, typeof(Transform), "localRotation.z" , animCurveRotZ);
            animationClip.SetCurve(animObj.idStr, typeof(Transform), "localRotation.w" , animCurveRotW);


        }
       
        return animationClip;
    }

    void SetPhysics(bool physicsFlag)
    {

        for (int i = 0; i < numAnimObjs; i++)
        {
            AnimObj animObj = animObjs[i];
            Transform xform = animObj.trans;
            if (xform.GetComponent<Collider2D>() != null)
            {
                xform.GetComponent<Collider2D>().enabled = physicsFlag;
            }

            if (xform.GetComponent<Rigidbody2D>() != null)
            {
                if (!animObj.isKinematic)
                {
                    xform.GetComponent<Rigidbody2D>().isKinematic = !physicsFlag;
                }
            }

        }

        if (this.GetComponent<Animation>() != null)
        {
            GetComponent<Animation>().enabled = !physicsFlag;
        }
    }

    public struct AnimObj
    {
        public string idStr;
        public bool isKinematic;
        public Transform trans;
        public Vector3[] positions;
        public Quaternion[] rotations;
        public float[ ] times;        
    }
}
