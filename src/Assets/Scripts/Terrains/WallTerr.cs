/*
 * Wall that lifts on the first landing and then lowers in steps on the following landings. Two
 * side colliders block the player from the lift until the last step. Landings are ignored while
 * the wall is still tweening, so each move finishes before the next landing counts. Reset clears
 * the counter and disables the blockers, taking the current height as the new home.
 */
using UnityEngine;

public class WallTerr : Terr
{
    private Transform trans;
    
    public Collider2D blockLeft;
    public Collider2D blockRight;
    public float upliftHeight = 5f;
    
    public float numDownSteps = 4f;
    private int hitCount;
    private float homeY;
    private float targY;
    
    private void Start () 
    {
        hitCount = 0;
        homeY = transform.position.y;
        blockLeft.enabled = false;
        blockRight.enabled = false;
    }
    
    public override void OnGroundEnter (PlatformCtrl controller)
    {
        if (LeanTween.isTweening(gameObject))
        {
            return;
        }
            
        // The first landing raises the wall over 2.5 seconds and closes both blockers.
        if (hitCount == 0)
        {
            targY = homeY + upliftHeight;
            LeanTween.moveY(gameObject, targY, 2.5f);
            
            SoundMg.inst.PlayFxSound(SoundId.loop_kurbel, 0.8f, 0f);
            hitCount = 1;
            blockLeft.enabled = true;
            blockRight.enabled = true;
        }
        else if (hitCount > 0 && hitCount <= numDownSteps)
        {
            // Example: with upliftHeight 5 and numDownSteps 4, hits 1 to 4 move the wall to 3.75,
            // 2.5, 1.25 and 0 above home.
            targY = homeY + upliftHeight - hitCount * (upliftHeight / numDownSteps);
            LeanTween.moveY(gameObject, targY, 1f);
            
            SoundMg.inst.PlayFxSound(SoundId.hit_gummi, 0.7f, 0f);
            hitCount ++;
        }
        // After the final step hitCount is numDownSteps + 1, so the blockers open and later
        // landings change nothing.
        if (hitCount > numDownSteps)
        {
            blockLeft.enabled = false;
            blockRight.enabled = false;
        }
    }
    
    public override void OnGroundExit (PlatformCtrl controller)
    {
    }
    
    public override void Reset ()
    {
        hitCount = 0;
        homeY = transform.position.y;
        blockLeft.enabled = false;
        blockRight.enabled = false;
    }
}
