/*
 * Checks terrain components on level 1: each test lays a ground box with World.Ground, whose top
 * sits at the given y, drops the player onto it with World.Drop, then inspects the terrain's
 * transform, the player's motor values, controller state or playing sounds. Dropping the player at
 * (0, 0.5) takes it off the terrain, so exit handling, restoring and reset can be checked
 * afterwards. Precision arguments and ranges in the asserts allow for drift between frame steps.
 */
using UnityEngine;
using Xunit;

public class TerrainTests
{
    static Vehicle P { get { return World.Player; } }

    [Fact]
    public void J20_PhysicPropsTerr_OverridesMotorWhileOnIt_RestoresOnExit()
    {
        World.Level(1);
        World.Ground<PhysicPropsTerr>(50, 2, 10, t =>
        {
            t.useGroundFriction = true;
            t.groundFriction = 0.5f;
            t.useJumpVelY = true;
            t.jumpVelY = 30;
            t.useMass = true;
            t.mass = 3;
        });
        World.Drop(50, 2.5f);
        // The player is dropped half a unit above the terrain top at 2, and while on it all three
        // motor values come from the terrain.
        Assert.Equal(new[] { 0.5f, 30, 3 }, new[] { P.motor.groundFriction, P.motor.jumpVelY, P.motor.mass });
        World.Drop(0, 0.5f);
        // Leaving the terrain restores the motor's own values.
        Assert.Equal(new[] { 0.99f, 19, 1 }, new[] { P.motor.groundFriction, P.motor.jumpVelY, P.motor.mass });
    }

    [Fact]
    public void J21_SeesawTerr_TiltsUnderTheWeightWithinItsLimit_SpringsBackWhenLeft()
    {
        World.Level(1);
        SeesawTerr saw = World.Ground<SeesawTerr>(50, 3, 10);
        // Landing 3 units right of the centre loads one side, so the seesaw tilts.
        World.Drop(53, 3.5f, 0.1f);
        float min = 0;
        for (int i = 0; i < 50; i++)
        {
            Engine.Step();
            float ang = saw.transform.eulerAngles.z;
            // eulerAngles.z runs from 0 to 360; values above 180 are turned negative, so a tilt
            // read as 320 counts as -40.
            min = System.Math.Min(min, ang > 180 ? ang - 360 : ang);
        }
        // The deepest tilt is expected at the limit of -40 degrees, to one decimal.
        Assert.Equal(-40f, min, 1);
        World.Drop(0, 0.5f, 3);
        float z = saw.transform.eulerAngles.z;
        // Back at rest, the angle may read just above 0 or just below 360.
        Assert.True(z < 2 || z > 358, "angle " + z);
    }

    [Fact]
    public void J22_SinkingTerr_SinksWhileStoodOn_RisesAfterExit_HomeAfterReset()
    {
        World.Level(1);
        SinkingTerr sink = World.Ground<SinkingTerr>(50, 3, 10, s => s.useUpJumping = true);
        World.Drop(50, 3.5f, 1.2f);
        float low = sink.transform.position.y;
        // After 1.2 seconds on it, the top has sunk from 3 to about 2.5.
        Assert.InRange(low, 2.4f, 2.6f);
        World.Drop(0, 0.5f, 0.5f);
        Assert.True(sink.transform.position.y > low + 0.2f);
        // The terrain is moved off its home on purpose, so Reset has something to restore.
        sink.transform.position = new Vector3(50, 1, 0);
        sink.Reset();
        Engine.Run(0.2f);
        // 0.2 seconds after Reset it is not yet home, and by 0.4 it is, so the return is gradual.
        Assert.NotEqual(3f, sink.transform.position.y);
        Engine.Run(0.2f);
        Assert.Equal(3f, sink.transform.position.y);
    }

    [Fact]
    public void J23_SoundTerr_HitQuitAndRollSoundsReplaceTheVehiclesWhileOnIt()
    {
        World.Level(1);
        World.Ground<SoundTerr>(50, 2, 10, s =>
        {
            s.hitSoundId = SoundId.hit_gummi;
            s.quitSoundId = SoundId.fx_slurp;
            s.rollSoundId = SoundId.loop_kurbel;
        });
        World.Drop(50, 2.5f, 0.3f);
        // Playing lists fx channels first, then the roll and background channels, so the terrain's
        // hit sound comes before its roll loop.
        Assert.Equal(new[] { "hit_gummi", "loop_kurbel" }, World.Playing());
        World.Press(KeyCode.UpArrow);
        // Jumping off swaps the roll loop for the terrain's quit sound.
        Assert.Equal(new[] { "hit_gummi", "fx_slurp" }, World.Playing());
        World.Drop(0, 0.5f, 1.2f);
        // Well off the terrain, none of its sounds are still playing.
        Assert.Empty(World.Playing());
    }

    [Fact]
    public void J24_SpringTerr_DipsUnderThePlayer_SpringsBackWhenLeft()
    {
        World.Level(1);
        SpringTerr spring = World.Ground<SpringTerr>(50, 2, 10);
        World.Drop(50, 2.5f, 1);
        // The spring's top dips from 2 into 1 to 1.5, and the player rides on it at the same
        // height.
        Assert.InRange(spring.transform.position.y, 1, 1.5f);
        Assert.Equal(spring.transform.position.y, World.PlayerPos.y, 1);
        World.Drop(0, 0.5f, 2);
        Assert.Equal(2f, spring.transform.position.y, 1);
    }

    [Fact]
    public void J25_TrampoTerr_StopsThePlayerAndBoostsItAfterTheDelayWithSaltoSound()
    {
        World.Level(1);
        World.Ground<TrampoTerr>(50, 2, 10, t => t.jumpSound = SoundId.hit_gummi);
        World.Drop(50, 2.5f, 0.2f);
        Assert.True(P.controller.collInfo.isGrounded);
        // Pressing Up leaves the player grounded, since the trampoline holds it until its delay
        // has passed.
        World.Press(KeyCode.UpArrow);
        Assert.True(P.controller.collInfo.isGrounded);
        // After 0.35 seconds the player is airborne with the back-salto animation, the jump sound
        // and an upward speed above 10.
        Engine.Run(0.35f);
        Assert.False(P.controller.collInfo.isGrounded);
        Assert.Equal("Roller_backsalto", World.Anim(P.anim));
        Assert.Contains("hit_gummi", World.Playing());
        Assert.True(P.velTotal.y > 10);
    }

    [Fact]
    public void J26_UpWippTerr_TiltsUnderWeightAndMovesUpWhenItTipsOver()
    {
        World.Level(1);
        UpWippTerr wipp = World.Ground<UpWippTerr>(50, 2, 10);
        // An off-centre landing at 53 tilts the board toward the player's side.
        World.Drop(53, 2.5f, 0.1f);
        Engine.Run(1.2f);
        // After 1.2 seconds it rests at 315 degrees, that is -45, and a tween is running on it.
        Assert.Equal(315f, wipp.transform.eulerAngles.z, 1);
        Assert.True(LeanTween.isTweening(wipp.gameObject));
        Engine.Run(2);
        // The tween lifts the board from 2 to 5.
        Assert.Equal(5f, wipp.transform.position.y, 2);
    }

    [Fact]
    public void J27_WallTerr_FirstLandingLiftsAndCloses_NextLandingsLower_LastOpens_Reset()
    {
        World.Level(1);
        BoxCollider2D left = World.Add<BoxCollider2D>("blockLeft", 44, 3), right = World.Add<BoxCollider2D>("blockRight", 56, 3);
        WallTerr wall = World.Ground<WallTerr>(50, 2, 10, w =>
        {
            w.blockLeft = left;
            w.blockRight = right;
            // With an uplift of 4 in 2 down steps, each later landing lowers the wall by 2: 2 + 4
            // = 6, then 4, then 2.
            w.numDownSteps = 2;
            w.upliftHeight = 4;
        });
        World.Drop(50, 2.5f, 3);
        // The first landing lifts the top to 6 and turns both blocks on.
        Assert.Equal(6f, wall.transform.position.y, 2);
        Assert.True(left.enabled && right.enabled);
        World.Drop(0, 0.5f, 0.1f);
        // Each drop starts half a unit above the current top.
        World.Drop(50, 6.5f, 1.5f);
        Assert.Equal(4f, wall.transform.position.y, 2);
        World.Drop(0, 0.5f, 0.1f);
        World.Drop(50, 4.5f, 1.5f);
        Assert.Equal(2f, wall.transform.position.y, 2);
        // At the last step the wall is back at 2 with both blocks off.
        Assert.False(left.enabled || right.enabled);
        // After Reset, a new landing repeats the first lift to 6.
        wall.Reset();
        World.Drop(0, 0.5f, 0.1f);
        World.Drop(50, 2.5f, 3);
        Assert.Equal(6f, wall.transform.position.y, 2);
    }
}
