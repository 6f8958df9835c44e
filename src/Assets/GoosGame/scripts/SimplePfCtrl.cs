/*
 * Ground-only movement check for the fleer: GetLegalMove passes x through unchanged and only snaps
 * y onto ground found by a downward raycast. The mask tested is switchable between ground and
 * water by theme. Becoming grounded or ungrounded is reported to the fleer from LevelMg, and
 * landing on an object with ConveyProps sets the fleer's flee direction from its conveyDir. Start
 * must run before any ground event, since it fetches the fleer.
 */
using UnityEngine;

public class SimplePfCtrl : MonoBehaviour
{
    public LayerMask groundMask;
    public LayerMask waterMask;
    /// <summary>
    /// Mask actually used by both raycasts; Start sets it to groundMask, and SetGroundMask can
    /// switch it later.
    /// </summary>
    LayerMask curGroundMask;

    const float skinWidth = 0.1f;
    [HideInInspector] public CollInfo collInfo;
    [HideInInspector] public bool fallingThrough;
    public struct CollInfo
    {
        public float groundAng;
        public Vector2 groundNormal;
        public GameObject groundObj;
        public bool isGrounded;
        public bool isSideColliding;
        public float sideAng;
        public bool isOnMovingPlatform;
        public Vector2 hitPos;
        public float slopeDir;
    }

    Ray  groundRay;
    Fleer fleer;
    Vector2 moveAmount;
    float  curY;

    Collider2D coll;
     
    /// <summary>
    /// With both values 0.9, the grounded probe runs from 0.9 above the feet to 0.9 below, 1.8 in
    /// total, whatever the slope.
    /// </summary>
    float rayInside  = 0.9f;
    float rayOutside = 0.9f;
    // Use this for initialization
    public void Start()
    {
        fleer = LevelMg.inst.fleer;
        curGroundMask = groundMask;
    }

    public void SetGroundMask(FleerTheme theme)
    {
        // Only the xDogSwim theme uses waterMask; every other theme uses groundMask.
        curGroundMask = theme == FleerTheme.xDogSwim ? waterMask : groundMask;
    }

    /// <summary>
    /// Only the vertical component is changed; x is velocity.x times deltaTime unchanged.
    /// </summary>
    public Vector2 GetLegalMove(Vector2 vehicVelocity, float y, float maxSlopeAngle)
    {
        curY = y;

        moveAmount = vehicVelocity*Time.deltaTime;

        CheckCollsBelow();
        

        
        return moveAmount;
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
        // Grounded: probe from above the feet, shifted by the planned x move, so the fleer follows
        // height changes ahead.
        if (collInfo.isGrounded)
        {
            // test to collide forward, when grounded
            // i.e. for animal run, when target hasnt been reached, but grass height has changed...
            rayPos  = (Vector2)transform.position + Vector2.up*rayInside + Vector2.right*moveAmount.x;
            rayLength = rayInside + rayOutside;

            maskToCheck = curGroundMask;
            Vector2 dir = Vector2.down;
            
            hit = Physics2D.Raycast(rayPos, dir, rayLength, maskToCheck);
            
        }
        else
        {
            
            // Rising while airborne: skip the test, so jumps are never cut short by ground.
            if (moveAmount.y > 0)
            {
                return;
            }
            rayPos  = (Vector2)transform.position  + Vector2.up*skinWidth  ;
            rayPos += Vector2.right*moveAmount.x;
            rayLength = Mathf.Abs(moveAmount.y) + skinWidth;

            hit = Physics2D.Raycast(rayPos, Vector2.down, rayLength, curGroundMask);

                   
            Debug.DrawRay(rayPos, Vector2.down, Color.green);
        }
        // Unlike PlatformCtrl, moving from one ground object to another while grounded fires no
        // event; only the airborne-to-grounded change does.
        if (hit && hit.distance != 0)
        {
            collInfo.groundObj = hit.collider.gameObject;
            collInfo.hitPos = hit.point;
            collInfo.groundNormal = hit.normal;
            collInfo.groundAng = Vector2.Angle(hit.normal, Vector2.up);
            collInfo.slopeDir  = Mathf.Sign(hit.normal.x);

            if (hit.collider.tag == "Moving")
            {
                collInfo.isOnMovingPlatform = true;
            }
            if (!collInfo.isGrounded)
            {
                // groundObj was assigned above, so the conveyor lookup inside the event sees the
                // new ground.
                FireGroundEnterEv();
                collInfo.isGrounded = true;
            }

            // Snap: the vertical move becomes the distance from curY to the hit point.
            moveAmount.y = hit.point.y - curY;
        }
        else if (collInfo.isGrounded)
        {     
            DetachFromGround();                    
        }
    }

   

    /// <summary>
    /// Fires the exit event itself, so an outside call notifies the fleer even when it was not
    /// grounded.
    /// </summary>
    public void DetachFromGround()
    {
        FireGroundExitEv();
        collInfo.isGrounded = false;
        collInfo.groundObj = null;
        collInfo.isOnMovingPlatform = false;
    }

    void OnDrawGizmos()
    {
    }

    void FireGroundEnterEv()
    {
        fleer.OnEnterGround();

        if (collInfo.groundObj.GetComponent<ConveyProps>())
        {
            ConveyProps convey = collInfo.groundObj.GetComponent<ConveyProps>();
            fleer.SetFleeDir(convey.conveyDir);            
        }
        
    }
    public void FireGroundExitEv()
    {
        
        fleer.OnExitGround();  
    }
}
