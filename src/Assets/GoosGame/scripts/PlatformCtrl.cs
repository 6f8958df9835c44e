/*
 * Works out how far a 2D character may move this frame. GetLegalMove scales the velocity by
 * deltaTime, optionally shortens the horizontal part with a side raycast, then replaces the
 * vertical part with a snap onto ground found by a downward raycast. collInfo carries state
 * between frames: isGrounded chooses between a long probe that follows the ground and a short
 * probe used while falling. Landing, switching ground, or losing ground notifies the Terr
 * components on the ground object and the player held by LevelMg.
 */
using UnityEngine;

public class PlatformCtrl : MonoBehaviour
{
    public LayerMask groundMask;
    public LayerMask sideMask;
    /// <summary>
    /// Rays start or extend this far beyond the body so contact is still found when touching; the
    /// side clamp subtracts it back out.
    /// </summary>
    const float skinWidth = 0.1f;
    /// <summary>
    /// Persists across frames; isGrounded and isSideColliding from the previous call decide which
    /// checks run and whether the side clamp is applied.
    /// </summary>
    [HideInInspector] public CollInfo collInfo;
    /// <summary>
    /// While true, CheckCollsBelow returns at once, so there is no ground snap and no
    /// grounded-state change.
    /// </summary>
    [HideInInspector] public bool fallingThrough;
    public struct CollInfo
    {
        public float groundAng;
        public Vector2 groundNormal;
        public GameObject groundObj;
        public GameObject sideCollObj;
        public bool isGrounded;
        public bool isSideColliding;
        public float sideBlockDir;
        public float sideAng;
        public bool isOnMovingPlatform;
        public Vector2 hitPos;
        public float slopeDir;
    }

    Ray  groundRay;
    Ray  leadRay;
    RaycastHit2D hitConnected;
    Vector2 moveAmount;
    float  curY;

    Collider2D coll;
     
    /// <summary>
    /// Grounded probe starts this far above the feet; the distance it reaches below the feet is 0.2
    /// on near-flat ground or rayOutside on slopes.
    /// </summary>
    float rayInside  = 1.2f;
    float rayOutside = 2f;

    /// <summary>
    /// When false, GetLegalMove skips the side raycast and only ground handling runs.
    /// </summary>
    [HideInInspector] public bool doSideColls = true;
    // Use this for initialization
    public void Start()
    {
    }

    /// <summary>
    /// y must be the current feet height, because a ground hit sets moveAmount.y to hit.point.y -
    /// y. Example: velocity (6,-10) at deltaTime 0.02 gives (0.12,-0.2) before any checks.
    /// </summary>
    public Vector2 GetLegalMove(Vector2 vehicVelocity, float y, float maxSlopeAngle)
    {
        curY = y;
        moveAmount = vehicVelocity*Time.deltaTime;
        if (doSideColls)
        {
            CheckCollsToSide();
        }
        CheckCollsBelow();
        return moveAmount;
    }

    protected void CheckCollsToSide() {
        // Mathf.Sign returns 1 for 0, so a zero horizontal move still probes to the right.
        float dir = Mathf.Sign(moveAmount.x);
       

        float rayLength  = Mathf.Abs(moveAmount.x) + skinWidth;
        Vector2 rayStart = (Vector2)transform.position;
        RaycastHit2D hit = Physics2D.Raycast(rayStart, Vector2.right*dir, rayLength, sideMask);
     
        Debug.DrawRay(rayStart, Vector2.right*dir, Color.red);

        float sideAngle = Vector2.Angle(hit.normal, Vector2.up);
        // Only near-vertical surfaces (more than 70° from up) count, and distance 0 (ray starting
        // inside a collider) is ignored. Blocking needs the blocker's localScale.x sign to match
        // the move direction, and the clamp is applied only when isSideColliding was false. The
        // flag is cleared only on a frame without a qualifying hit.
        if (hit && hit.distance != 0 && sideAngle > 70f)
        {
            float normalDir = Mathf.Sign(hit.transform.localScale.x);

            if (!collInfo.isSideColliding && normalDir == dir)
            {
                collInfo.sideCollObj = hit.collider.gameObject;
                collInfo.isSideColliding = true;
                collInfo.sideBlockDir = normalDir;
                // Example: hit.distance 0.3 moving left gives moveAmount.x = (0.3 - 0.1) * -1 =
                // -0.2.
                moveAmount.x = (hit.distance - skinWidth)*dir;
                collInfo.sideAng = sideAngle;

            }
       }
        else
        {
            collInfo.isSideColliding = false;
        }
    }

    
    private void CheckCollsBelow()
    {
        // used to disable the platform collision when falling down a platform
        if (fallingThrough)
        {
            return;
        }

        Vector2 rayPos;
        RaycastHit2D hit;
        LayerMask maskToCheck;
        float rayLength;
        // Grounded: the ray starts rayInside above the feet, shifted by the planned x move, so
        // rises ahead are caught. Its length on flat ground is 1.2 + 0.2 = 1.4, and on slopes of
        // 10° or more it is 1.2 + 2 = 3.2, which keeps contact when walking down a slope.
        if (collInfo.isGrounded)
        {
            // test to collide forward, when grounded
            // i.e. for animal run, when target hasnt been reached, but grass height has changed...
            float angFact;
            if (collInfo.groundAng < 10f)
            {
                angFact = 0.2f;
            }
            else
            {
                angFact = rayOutside;
            }
             rayPos  = (Vector2)transform.position + Vector2.up*rayInside + Vector2.right*moveAmount.x;               
             rayLength = rayInside + angFact;
             maskToCheck = groundMask;
             Vector2 dir = Vector2.down;
             hit = Physics2D.Raycast(rayPos, dir, rayLength, maskToCheck);
        }
        else
        {
            
            // Airborne and rising: no ground test, so upward jumps are never snapped onto a
            // surface.
            if (moveAmount.y > 0)
            {
                return;
            }
             rayPos  = (Vector2)transform.position  + Vector2.up*skinWidth  ;
            rayPos += Vector2.right*moveAmount.x;
            // Example: moveAmount.y -0.2 gives a ray from 0.1 above the feet, 0.3 long, just
            // covering this frame's fall.
            rayLength = Mathf.Abs(moveAmount.y) + skinWidth;

            hit = Physics2D.Raycast(rayPos, Vector2.down, rayLength, groundMask);

                   
            Debug.DrawRay(rayPos, Vector2.down, Color.green);
        }
        if (hit && hit.distance != 0)
        {
            // Captured before overwriting so a change of ground object can fire exit on the
            // previous one.
            GameObject oldGround = collInfo.groundObj;
            collInfo.groundObj = hit.collider.gameObject;
            collInfo.hitPos = hit.point;
            collInfo.groundNormal = hit.normal;
            collInfo.groundAng = Vector2.Angle(hit.normal, Vector2.up);
            collInfo.slopeDir  = Mathf.Sign(hit.normal.x);
           
            
            // The moving-platform flag is only set here and in FireTerrainEnterEv; only exit and
            // detach clear it.
            if (hit.collider.tag == "Moving")
            {
                collInfo.isOnMovingPlatform = true;
            }
            // Landing order: terrain enter event, then the player callback, then the grounded
            // flag.
            if (!collInfo.isGrounded)
            {
                FireTerrainEnterEv(collInfo.groundObj);
                LevelMg.inst.player.OnGroundEnter();
                collInfo.isGrounded = true;
            }
            else if (oldGround != collInfo.groundObj)
            {
                // when we jumped  a step
                FireTerrainExitEv(oldGround);
                // then enter new one
                FireTerrainEnterEv(collInfo.groundObj);
            }

            // Snap to the hit point; this can be positive on rising ground. Example: curY 3.05,
            // hit at 3.0 gives -0.05.
            moveAmount.y = hit.point.y - curY;
        }
        else if (collInfo.isGrounded)
        {     
            // Exit fires before DetachFromGround, while groundObj still refers to the ground being
            // left.
            LevelMg.inst.player.OnFallFrom();
            FireTerrainExitEv(collInfo.groundObj);
            
            DetachFromGround();                    
        }
    }

   

    /// <summary>
    /// Only clears state; it fires no exit event, so an outside caller must raise FireTerrainExitEv
    /// first if Terr components need it.
    /// </summary>
    public void DetachFromGround()
    {
        collInfo.isGrounded = false;
        collInfo.groundObj = null;
        collInfo.isOnMovingPlatform = false;
    }

    void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Calls OnGroundEnter on every Terr component of the new ground, passing this controller.
    /// </summary>
    void FireTerrainEnterEv(GameObject groundObj)
    {
        if (groundObj.tag == "Moving")
        {
            collInfo.isOnMovingPlatform = true;
        }

        Terr[] terrs = groundObj.GetComponents<Terr>();
        for (int i = 0; i < terrs.Length; i++)
        {
            terrs[i].OnGroundEnter(this);
        }
    }

    public void FireTerrainExitEv(GameObject groundObj)
    {
        // Cleared first; when switching grounds, the enter event that follows sets it again if the
        // new ground is tagged Moving.
        collInfo.isOnMovingPlatform = false;
        Terr[] terrs = groundObj.GetComponents<Terr>();
        for (int i = 0; i < terrs.Length; i++)
        {
            terrs[i].OnGroundExit(this);
        }
    }
}
