/*
 * Overrides the player motor's ground friction, jump velocities and mass while the player stands
 * on this terrain, and puts the earlier values back on exit. Each property has its own use flag.
 * Only flagged properties are saved and replaced in OnGroundEnter and written back in
 * OnGroundExit, so the two calls are expected in pairs.
 */
using UnityEngine;

public class PhysicPropsTerr : Terr
{
    public float groundFriction = 0.99f;
    public bool useGroundFriction;
    /// <summary>
    /// Holds the motor value saved by the last OnGroundEnter. It only means something after an
    /// enter with useGroundFriction set.
    /// </summary>
    private float groundFriction_old;

    public float jumpVelX = 10f;
    public bool useJumpVelX;
    private float jumpVelX_old;

    public float jumpVelY = 19f;
    public bool useJumpVelY;
    private float jumpVelY_old;

    public float mass = 1f;
    public bool useMass;
    private float mass_old;
    
    public override void OnGroundEnter (PlatformCtrl controller)
    {
        // Saves before overwriting so OnGroundExit can restore the value the motor had before the
        // player landed here.
        if (useGroundFriction)
        {
            groundFriction_old = LevelMg.inst.player.motor.groundFriction;
            LevelMg.inst.player.motor.groundFriction = groundFriction;
        }
        if (useJumpVelX)
        {
            jumpVelX_old = LevelMg.inst.player.motor.jumpVelX;
            LevelMg.inst.player.motor.jumpVelX = jumpVelX;
        }
        if (useJumpVelY)
        {
            jumpVelY_old = LevelMg.inst.player.motor.jumpVelY;
            LevelMg.inst.player.motor.jumpVelY = jumpVelY;
        }
        if (useMass)
        {
            mass_old = LevelMg.inst.player.motor.mass;
            LevelMg.inst.player.motor.mass = mass;
        }
    }
    
    public override void OnGroundExit (PlatformCtrl controller)
    {
        // Writes back the values saved on enter, only for the same flags, so unflagged motor
        // values are never touched.
        if (useGroundFriction)
        {
            LevelMg.inst.player.motor.groundFriction = groundFriction_old;
        }
        if (useJumpVelX)
        {
            LevelMg.inst.player.motor.jumpVelX = jumpVelX_old;
        }
        if (useJumpVelY)
        {
            LevelMg.inst.player.motor.jumpVelY = jumpVelY_old;
        }
        if (useMass)
        {
            LevelMg.inst.player.motor.mass = mass_old;
        }
    }
}
