/*
 * Makes a platform bob vertically like a damped spring. Standing on it adds a constant downward
 * pull, and FixedUpdate integrates the spring force, damping and offset every physics step. If the
 * player leaves while the platform moves upward, that upward speed is added to the player as extra
 * velocity.
 */
using UnityEngine;

public class SpringTerr : Terr
{
    [Range(1.6f, 6f)] public float springStrength = 2.5f;
    [Range(0.8f, 0.98f)] public float damping = 0.94f;

    private float velY;
    private float yWorld;
    /// <summary>
    /// Offset from rest. Rest is the starting world y, or local y 0 when actOnLocalPos is set. Both
    /// branches force z to 0.
    /// </summary>
    private float y;
    private float weightAccel;
    private float springAccel;
    
    private Transform childTrans;
    private bool isActive;

    public bool actOnLocalPos;
    
    private void Start ()
    {
        y = 0f;
        velY = 0f;
        yWorld = transform.position.y;
        isActive = false;
    }
    
    //on player hit gound
    public override void OnGroundEnter (PlatformCtrl controller)
    {
        weightAccel = -2f;
        isActive = true;
    }
    
    //on player exit
    public override void OnGroundExit (PlatformCtrl controller)
    {
        weightAccel = 0f;
        // Only upward motion is passed on, so leaving while the platform sinks gives no boost.
        if (velY > 0f)
        {
            LevelMg.inst.player.AddExternVelocity(new Vector2(0f, velY));
        }
        Invoke("Deactivate", 5f);
    }
    
    private void Deactivate ()
    {
        isActive = false;
    }
    
    private void FixedUpdate ()
    {
        // Example: with y = -1, springStrength 2.5 and the player on, the acceleration is (-2 +
        // 2.5) * deltaTime upward. velY is added to y once per step without deltaTime.
        springAccel =  y * springStrength;
        velY += (weightAccel - springAccel) * Time.deltaTime;
        velY *= damping;
        y += velY;
        
        if (actOnLocalPos)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, y, 0f);
        }
        else
        {
            transform.position = new Vector3(transform.position.x, y + yWorld, 0f);
        }
    }
}
