/*
 * Simulates a seesaw board that tilts around its z axis under the player. OnGroundEnter stores the
 * player's controller and marks the board weighted, which also switches on FixedUpdate through
 * isActive. FixedUpdate turns the contact point's horizontal offset from the pivot into angular
 * acceleration. It adds a pull back towards level when springy or unweighted, damps the velocity,
 * and clamps the angle to the left and right limits.
 */
using UnityEngine;

public class SeesawTerr : Terr
{
    public bool isSpringy;
    private PlatformCtrl controller;

    private float ang;
    private bool isActive;
    private float angVel;
    private bool isWeighted;
    private float weight;
    /// <summary>
    /// Scales the torque from the player's weight and lever arm.
    /// </summary>
    [Range(0.1f, 4f)] public float weightFact = 1f;
    private float springStrength = 3f;
    [Range(0.45f, 0.995f)] public float seasawFriction = 0.94f;
    [Range(10f, 45f)] public float angLimit_L = 40f;
    [Range(10f, 45f)] public float angLimit_R = 40f;
    
    private void Start () {
        isActive = false;
    }
    
    //on player hit gound
    public override void OnGroundEnter (PlatformCtrl ctrl)
    {
        isActive = true;
        controller = ctrl;
        isWeighted = true;
        // Weight is a fixed 100 while the player is on the board and 0 after exit.
        weight = 100f;
    }
    
    //on player exit
    public override void OnGroundExit (PlatformCtrl ctrl)
    {
        weight = 0f;
        isWeighted = false;
    }

    private void Deactivate()
    {
        isActive = false;
    }

    private void FixedUpdate ()
    {
        if (!isActive)
        {
            return;
        }
        // eulerAngles.z lies in 0..360, so values below 180 are counterclockwise tilts and values
        // above 180 are clockwise tilts.
        float curAng = transform.eulerAngles.z;
        
        
        float accelWeight;
        float accelSpring = 0f;
        if (isWeighted)
        {
            // Contact point in the board's own space, where x is the lever arm. A hit at local x =
            // 2 with weight 100 and factor 1 gives accelWeight = -200, which lowers the right
            // side.
            Vector2 localPos = transform.InverseTransformPoint(controller.collInfo.hitPos);
            float dist = Mathf.Abs(localPos.x);
            float collSign = Mathf.Sign(localPos.x) * -1f;
            accelWeight = dist * weight * weightFact;
            accelWeight *= collSign;
        }
        else
        {
            accelWeight = 0f;
        }
        
        //strength for springy mode
        if (isSpringy)
        {
            // Pulls towards level. At curAng 30 this gives -30/180*3000 = -500, and at 330 it
            // gives 30/180*3000 = +500. At exactly 180 the pull stays 0.
            if(curAng < 180f)
            {
                accelSpring = -curAng / 180f;
            }
            else if(curAng > 180f)
            {
                accelSpring = (360-curAng) / 180f;
            }
            accelSpring *= 3000f;
        }
        else if (!isSpringy && !isWeighted)
        {
            if(curAng < 180f)
            {
                accelSpring = -curAng / 180f;
            }
            else if(curAng > 180f)
            {
                accelSpring = (360-curAng) / 180f;
            }
            accelSpring *= 5000f;
        }
        
        
        // Integrates acceleration into angular velocity and then damps it by seasawFriction each
        // physics step.
        angVel += (accelWeight + accelSpring) * Time.deltaTime;
        angVel *= seasawFriction;
        float angMove = angVel * Time.deltaTime;
        curAng += angMove;
        // Converts to a signed angle so the limits can compare it. For example, 355 becomes -5.
        if (curAng > 180f)
        {
            curAng -= 360f;
        }
        
        //apply ang limit
        if (curAng > angLimit_L)
        {
            curAng = angLimit_L;
            accelWeight = 0f;
        }
        else if (curAng < -angLimit_R)
        {
            curAng = -angLimit_R;
            accelWeight = 0f;
        }
        
        transform.eulerAngles = Vector3.forward * curAng;
    }
}
