using Spine.Unity;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    static float SpeedX { get { return World.Player.velTotal.x; } }

    [Fact]
    public void J13_Drive_ArrowTapsMoveThePlayer_BlockTrigWallStopsAndBouncesWithItsSound()
    {
        World.Level(1);
        World.Add<BlockTrig>("wall", 8, 1.5f, w =>
        {
            w.gameObject.layer = Scenes.SideLayer;
            w.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 4);
        });
        World.Press(KeyCode.RightArrow, 3);
        float maxX = 0;
        bool heard = false, bounced = false;
        for (int i = 0; i < 150; i++)
        {
            Engine.Step();
            maxX = System.Math.Max(maxX, World.PlayerPos.x);
            heard |= System.Array.IndexOf(World.Playing(), "fx_billiardTap") >= 0;
            bounced |= SpeedX < 0;
        }
        Assert.True(maxX > 6 && maxX < 8, "max x " + maxX);
        Assert.True(heard);
        Assert.True(bounced);
    }

    [Fact]
    public void Drive_GearsRaiseTopSpeed_ReverseTapStops_IdleAfter0_3sSlow()
    {
        World.Level(1);
        World.Press(KeyCode.RightArrow);
        Engine.Run(0.5f);
        Assert.InRange(SpeedX, 1.5f, 2.9f);
        World.Press(KeyCode.RightArrow, 2);
        Engine.Run(1.2f);
        Assert.InRange(SpeedX, 6, 8);
        Assert.Equal("Roller_forwards", World.Anim(World.Player.anim));

        World.Press(KeyCode.LeftArrow);
        Engine.Step();
        Assert.Equal(0f, SpeedX, 2);
        Engine.Run(0.25f);
        Assert.Equal("Roller_forwards", World.Anim(World.Player.anim));
        Engine.Run(0.1f);
        Assert.Equal("Roller_idle", World.Anim(World.Player.anim));
    }

    [Fact]
    public void Drive_GravityPullsDown_SlopeAcceleratesDownhill_SpriteTurnsToSlope()
    {
        World.Level(1);
        World.Add<EdgeCollider2D>("slope", 0, 0, e =>
        {
            e.gameObject.layer = Scenes.GroundLayer;
            e.points = new[] { new Vector2(-20, 20), new Vector2(20, 0) };
        });
        World.Drop(0, 12, 0.5f);
        Assert.True(World.Player.controller.collInfo.isGrounded);
        Engine.Run(0.5f);
        Assert.True(World.PlayerPos.x > 0.5f);
        Assert.Equal(10 - World.PlayerPos.x / 2, World.PlayerPos.y, 1);
        Assert.InRange(World.Player.transform.Find("SpinePingu").localEulerAngles.z, 330, 337);
    }

    [Fact]
    public void J14_UpKey_RollerJumpsAndFliesInAir_BaggerLiftsAndJumps_CleanerLifts_WalkJumps()
    {
        World.Level(1);
        Vehicle p = World.Player;
        World.Press(KeyCode.UpArrow);
        Assert.False(p.controller.collInfo.isGrounded);
        Assert.Equal("Roller_jump", World.Anim(p.anim));
        World.Press(KeyCode.UpArrow);
        Assert.Equal(VehicType.Roller, p.vehicType);
        GameMg.inst.debug_CanFly = true;
        World.Press(KeyCode.UpArrow);
        Assert.Equal(VehicType.Ballon, p.vehicType);
        GameMg.inst.debug_CanFly = false;
        p.SetVehicType(VehicType.Roller);
        World.Drop(0, 0.5f);

        p.SetVehicType(VehicType.Bagger);
        World.Press(KeyCode.UpArrow);
        Assert.Equal("Bagger_up", World.Anim(p.anim, 1));
        Assert.False(p.controller.collInfo.isGrounded);
        World.Drop(0, 0.5f, 2);

        p.SetVehicType(VehicType.Cleaner);
        World.Press(KeyCode.UpArrow);
        Assert.Equal("Cleaner_up", World.Anim(p.anim));
        Assert.True(p.controller.collInfo.isGrounded);

        p.SetVehicType(VehicType.Walk);
        World.Press(KeyCode.UpArrow);
        Assert.Equal("Walk_jump", World.Anim(p.anim));
        Assert.False(p.controller.collInfo.isGrounded);
    }

    [Fact]
    public void J15_DownKey_CleanerLowersSuckerFor1s_BaggerDigs_BallonClosesToRoller()
    {
        World.Level(1);
        Vehicle p = World.Player;
        CircleCollider2D sucker = GameObject.Find("ShitCollider").GetComponent<CircleCollider2D>();
        p.SetVehicType(VehicType.Cleaner);
        World.Press(KeyCode.DownArrow);
        Assert.True(sucker.enabled);
        Assert.Equal("Cleaner_down", World.Anim(p.anim, 1));
        Engine.Run(1.1f);
        Assert.False(sucker.enabled);

        p.SetVehicType(VehicType.Bagger);
        World.Press(KeyCode.DownArrow);
        Assert.Equal("Bagger_down", World.Anim(p.anim));

        p.SetVehicType(VehicType.Ballon);
        World.Press(KeyCode.DownArrow);
        Assert.Equal(VehicType.Roller, p.vehicType);
    }

    [Fact]
    public void J16_VehicleTypes_SetMotorCollidersTopBoneAndAnimation_DisplayDirFlipsSprite()
    {
        World.Level(1);
        Vehicle p = World.Player;
        CapsuleCollider2D ground = GameObject.Find("GroundCollider").GetComponent<CapsuleCollider2D>();
        BoneFollower top = GameObject.Find("TopCollider").GetComponent<BoneFollower>();
        p.SetVehicType(VehicType.Cleaner);
        Assert.Equal(-120f, p.motor.gravity);
        Assert.Equal(new Vector2(-0.9f, 1.4f), ground.offset);
        Assert.Equal(new Vector2(9, 2.8f), ground.size);
        Assert.Equal("b_headCenter", top.bone.name);
        Assert.Equal("Cleaner_forwards", World.Anim(p.anim));
        p.SetVehicType(VehicType.Bagger);
        Assert.Equal("bagarm4", top.bone.name);
        p.SetVehicType(VehicType.Ballon);
        Assert.Equal("balloonCenter", top.bone.name);
        Assert.Equal(new Vector2(4.5f, 1), ground.size);
        p.SetVehicType(VehicType.Boat);
        Assert.Equal(2f, p.motor.mass);
        Assert.Equal(new Vector2(11, 2.7f), ground.size);

        p.SetDisplayDir(-1);
        Assert.Equal(-0.4f, p.transform.Find("SpinePingu").localScale.x);
    }

    [Fact]
    public void J17_GroundContact_MovingPlatformCarriesThePlayer_EdgesDropIt()
    {
        World.Level(1);
        MovingPlatform plat = World.Ground<MovingPlatform>(50, 2, 6, m => m.tag = "Moving");
        World.Drop(50, 2.5f);
        Assert.Equal(2f, World.PlayerPos.y, 2);
        Assert.True(World.Player.controller.collInfo.isOnMovingPlatform);
        LeanTween.move(plat.gameObject, new Vector3(54, 2, 0), 1);
        Engine.Run(1.2f);
        Assert.InRange(World.PlayerPos.x, 53, 55);

        World.Press(KeyCode.RightArrow, 3);
        Engine.Run(2);
        Assert.Equal(0f, World.PlayerPos.y, 2);
        Assert.Equal("Ground", World.Player.controller.collInfo.groundObj.name);
    }

    [Fact]
    public void J18_Wind_BalloonDriftsWithTheWindWithoutGravity()
    {
        World.Level(1);
        World.Add<WindArea>("wind", 10, 0, w =>
        {
            w.windForce = new Vector2(6, 0);
            BoxCollider2D box = w.gameObject.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(40, 40);
        });
        Engine.Step();
        World.Press(KeyCode.UpArrow);
        Assert.Equal(VehicType.Ballon, World.Player.vehicType);
        Engine.Run(2);
        Assert.True(World.PlayerPos.x > 1.5f, "x " + World.PlayerPos.x);
        Assert.True(World.PlayerPos.y > 0.3f, "y " + World.PlayerPos.y);
    }

    [Fact]
    public void J19_BoostPauseFreezeAndFollowAnimation()
    {
        World.Level(1);
        Vehicle p = World.Player;
        p.Boost(0, 10, "default");
        Assert.Equal("Roller_jump", World.Anim(p.anim));
        Engine.Run(0.2f);
        Assert.True(World.PlayerPos.y > 1);
        World.Drop(0, 0.5f, 2);

        p.StartPause(0.5f);
        World.Press(KeyCode.RightArrow);
        Engine.Run(0.3f);
        Assert.Equal(0f, World.PlayerPos.x, 2);
        Engine.Run(0.3f);
        Assert.False(p.isFrozen);

        PosMarker target = World.Add<PosMarker>("target", 5, 3);
        p.StartFollowAnim(target.gameObject, 0.5f);
        Engine.Run(0.6f);
        Assert.Equal(new Vector3(5, 3, 0), World.PlayerPos);
        target.transform.position = new Vector3(6, 4, 0);
        Engine.Step();
        Assert.Equal(new Vector3(6, 4, 0), World.PlayerPos);
        p.StopFollowAnim();
        target.transform.position = new Vector3(9, 9, 0);
        Engine.Step();
        Assert.NotEqual(9f, World.PlayerPos.x);
    }
}
