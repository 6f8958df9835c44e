/*
 * Moves a platform, or its parent when actOnParent is set, down while the player stands on it.
 * When useUpJumping is set, it moves back up after the player leaves. Movement stays within
 * yMin..yMax measured from the starting height. Motion starts with the first ground enter and runs
 * every frame until Reset, which after 0.3 seconds puts the object back at its start position and
 * stops it.
 */
using UnityEngine;

public class SinkingTerr : Terr
{
    public float downSpeed = -0.5f;
    public float upSpeed = 0.7f;
    public float yMin = -20f;
    public float yMax;
    public bool useUpJumping;
    public bool actOnParent;
    
    private bool doAction;
    private float homeY;
    private float moveSpeed;
    private Transform trans;
    private Vector3 homePos;
    
    private void Start ()
    {
        moveSpeed = 0f;
        doAction = false;
        // Home values are read from the transform that moves, so both the clamping and the reset
        // refer to the parent when actOnParent is on.
        trans = actOnParent ? transform.parent : transform;
        homePos = trans.position;
        homeY = trans.position.y;
    }
    
    public override void Reset ()
    {
        Invoke("ResetAction", 0.3f);
    }

    private void ResetAction ()
    {
        trans.position = homePos;
        doAction = false;
    }

    public override void OnGroundEnter (PlatformCtrl controller)
    {
        moveSpeed = downSpeed;
        doAction = true;
    }

    public override void OnGroundExit (PlatformCtrl controller)
    {
        if(useUpJumping)
        {
            moveSpeed = upSpeed;
        }
    }

    private void Update ()
    {
        if (!doAction) 
        {
            return;
        }
        // Clamping the one-step target makes the motion stop at the bounds. At yMin + homeY the
        // target clamps to the current y and localSpeed becomes 0. Away from the bounds, downSpeed
        // -0.5 moves -0.5 units per second along the transform's own up axis.
        float targY = trans.position.y + moveSpeed;
        targY = Mathf.Clamp(targY, yMin + homeY, yMax + homeY);
        float localSpeed = targY - trans.position.y;
        trans.Translate(Vector3.up * localSpeed * Time.deltaTime);
    }
}
