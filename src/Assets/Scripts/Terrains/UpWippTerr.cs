/*
 * Tilting platform that rotates around z under the player's weight each frame, clamped to plus or
 * minus angleConstraint. OnGroundEnter stores the controller and the weight. Update turns the
 * contact point's local x into angular acceleration, damps it, and clamps the angle. When a large
 * tilt appears on the side opposite the previous one, Update starts a LeanTween move that lifts
 * the platform 3 units.
 */
using UnityEngine;

public class UpWippTerr : Terr
{
    private PlatformCtrl controller;

    private float ang;
    private float angVel;
    private bool isWeighted;
    private float weight;
    [Range(1f, 4f)] public float weightFact = 1f;
    public float springStrength = 3f;
    [Range(0.8f, 0.995f)] public float seasawFriction = 0.94f;
    [Range(20f, 60f)] public float angleConstraint = 45f;
    
    /// <summary>
    /// Sign of the tilt that last caused a rise. It starts at 0 and Mathf.Sign returns only 1 or
    /// -1, so the first large tilt to either side causes one.
    /// </summary>
    private float curSign;
    
    private void Start ()
    {
    }
    
    //on player hit gound
    public override void OnGroundEnter (PlatformCtrl ctrl)
    {
        controller = ctrl;
        isWeighted = true;
        weight = 100f;
    }
    
    //on player exit
    public override void OnGroundExit (PlatformCtrl ctrl)
    {
        weight = 0f;
        isWeighted = false;
    }

    private void Update ()
    {
        float curAng = transform.eulerAngles.z;
        
        
        float accelWeight;
        float accelSpring = 0f;
        if (isWeighted)
        {
            // Lever arm: contact right of the pivot gives negative acceleration, contact left of
            // it gives positive acceleration.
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
        
        angVel += (accelWeight + accelSpring) * Time.deltaTime;
        angVel *= seasawFriction;
        float angMove = angVel * Time.deltaTime;
        curAng += angMove;
        // Converts to a signed angle so the constraint can be checked with Mathf.Abs.
        if (curAng > 180f)
        {
            curAng -= 360f;
        }
        
        //apply ang limit
        if (Mathf.Abs(curAng) > angleConstraint)
        {
            float newSign = Mathf.Sign(curAng);
            curAng = angleConstraint * newSign;
            accelWeight = 0f;
        }
        
        transform.eulerAngles = Vector3.forward * curAng;
        
        //check move up
        float curAngSign = Mathf.Sign(curAng);
        // With angleConstraint 45, a tilt past 30 degrees on the side opposite the last rise moves
        // the platform up 3 units over 2 seconds. Further tilts to the same side do nothing.
        if (Mathf.Abs(curAng) > angleConstraint-15f && curAngSign != curSign)
        {
            curSign = curAngSign;
            Vector2 targPos = transform.position + Vector3.up * 3f;
            LeanTween.move(gameObject, targPos, 2f).setEase(LeanTweenType.easeInOutQuad);
        }
    }
}
