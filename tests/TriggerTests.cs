/*
 * Checks trigger components on level 1 by putting each one where the player, the fleer or a marker
 * is and stepping so the contact registers, then inspecting the player, camera, animators, spawner
 * objects and SoundMg's playing channels. New triggers get a 2 by 2 trigger box and, unless a
 * parent is given, sit under the current task. ReEnter deactivates and reactivates a trigger
 * across two steps, so its enter handling runs again; this lets tests check that a trigger acts
 * only once and that Reset re-arms it. World.Playing lists the playing fx clips, then the roll and
 * background clips, and several asserts depend on that order.
 */
using Spine.Unity;
using UnityEngine;
using Xunit;

public class TriggerTests
{
    static Vehicle P { get { return World.Player; } }

    // a trigger of type T at the player (raised by dy), entered in the next frame
    static T AtPlayer<T>(System.Action<T> set, float dy = 1) where T : Component, new()
    {
        T t = World.Trig<T>(World.PlayerPos.x, World.PlayerPos.y + dy, set);
        // The step makes the enter happen before the caller's asserts run.
        Engine.Step();
        return t;
    }

    static void ReEnter(Component trig)
    {
        // One step with the object inactive registers the exit, so reactivation produces a fresh
        // enter.
        trig.gameObject.SetActive(false);
        Engine.Step();
        trig.gameObject.SetActive(true);
        Engine.Step();
    }

    [Fact]
    public void J28_CollectCoin_StarsAtTheCoin_BellSound_CoinGone_Once()
    {
        World.Level(1);
        TaskTrig coin = AtPlayer<TaskTrig>(t => t.commandType = TaskTrig.CommandType.CollectCoin);
        // The star particles move to the coin and play, the bell sounds, and the coin deactivates.
        Assert.Equal(coin.transform.position, LevelMg.inst.starPartics.transform.position);
        Assert.True(LevelMg.inst.starPartics.isPlaying);
        Assert.Equal(new[] { "trig_belltree" }, World.Playing());
        Assert.False(coin.gameObject.activeSelf);
        // Waiting 1.1 seconds lets the bell finish, so an empty list after re-entry shows the coin
        // does nothing a second time.
        Engine.Run(1.1f);
        ReEnter(coin);
        Assert.Empty(World.Playing());
    }

    [Fact]
    public void J29_CollectShit_SuckerTakesTheShitIntoItAndAway_ResetBringsItHome()
    {
        World.Level(1);
        P.SetVehicType(VehicType.Cleaner);
        PosMarker shit = World.Add<PosMarker>("shit", 2.5f, 0.2f, null, World.CurTask.transform);
        // The trigger is parented under the marker it collects.
        TaskTrig trig = World.Trig<TaskTrig>(0, 0, t => t.commandType = TaskTrig.CommandType.CollectShit, shit.transform);
        Engine.Run(0.1f);
        // The marker stays put until Down is pressed.
        Assert.Equal(2.5f, shit.transform.position.x);
        World.Press(KeyCode.DownArrow);
        Engine.Step();
        Assert.Contains("fx_slurp", World.Playing());
        // After Down, the slurp plays and the marker starts moving toward the player.
        Assert.True(shit.transform.position.x < 2.5f);
        Engine.Run(0.5f);
        // Half a second later the marker is parked at y 10000.
        Assert.Equal(10000f, shit.transform.position.y);
        // Reset puts the marker back where it was made.
        trig.Reset();
        Assert.Equal(new Vector3(2.5f, 0.2f, 0), shit.transform.position);
    }

    [Fact]
    public void J30_TransfoTrig_BoostsWithSoundAfterItsDelay_TeleportsStoppingSpeed()
    {
        World.Level(1);
        TransfoTrig boost = AtPlayer<TransfoTrig>(t =>
        {
            t.useAsBoost = true;
            t.boostX = 5;
            t.boostY = 10;
            t.delay = 0.1f;
            t.sound = SoundId.hit_gummi;
        });
        Assert.True(P.controller.collInfo.isGrounded);
        // 0.14 passes the 0.1 delay, so the boost has happened; the checks allow some speed loss
        // against the boost of 5 and 10.
        Engine.Run(0.14f);
        Assert.False(P.controller.collInfo.isGrounded);
        Assert.True(P.velTotal.x > 4 && P.velTotal.y > 8);
        Assert.Equal(new[] { "hit_gummi" }, World.Playing());
        // The boost trigger deactivates after use.
        Assert.False(boost.gameObject.activeSelf);

        PosMarker target = World.Add<PosMarker>("target", 30, 5);
        AtPlayer<TransfoTrig>(t =>
        {
            t.useAsTeleport = true;
            t.teleportTarg = target.transform;
            t.keepVelocity = false;
        });
        // The teleport happens on the enter step itself.
        Assert.Equal(new Vector3(30, 5, 0), World.PlayerPos);
        Engine.Run(0.2f);
        // With keepVelocity off, x stays about 30 for 0.2 seconds, so the earlier speed was
        // dropped.
        Assert.Equal(30f, World.PlayerPos.x, 1);
    }

    [Fact]
    public void J31_VehicTrig_SetsTypeDirectionPauseAnimationAndOverlay_OnceUntilReset()
    {
        World.Level(1);
        SkeletonAnimation feedback = World.Add<SkeletonAnimation>("feedback", 10, 0);
        VehicTrig trig = AtPlayer<VehicTrig>(t =>
        {
            t.useSetType = true;
            t.vehicType = VehicType.Cleaner;
            t.feedbackSpineObj = feedback.gameObject;
            t.useSetDisplayDir = true;
            t.distplayDir = -1;
            t.useAsPause = true;
            t.pauseTime = 0.5f;
            t.useAnimOverlay = true;
            t.animStr = "Cleaner_wave";
        });
        Assert.Equal(VehicType.Cleaner, P.vehicType);
        Assert.Equal("Roller_noPingu", World.Anim(feedback.state));
        // A display direction of -1 flips the player's Spine child to a negative x scale.
        Assert.Equal(-0.4f, P.transform.Find("SpinePingu").localScale.x);
        Assert.True(P.isFrozen);
        // The overlay plays on track 1 with an empty animation queued after it.
        Assert.Equal("Cleaner_wave", World.Anim(P.anim, 1));
        Assert.Equal(Spine.AnimationState.Empty, P.anim.GetCurrent(1).Next.Animation);
        // 0.6 passes the 0.5 pause, so the player is free again.
        Engine.Run(0.6f);
        Assert.False(P.isFrozen);

        AtPlayer<VehicTrig>(t =>
        {
            t.useSetAnimation = true;
            t.animString = "Cleaner_dance";
        });
        Assert.Equal("Cleaner_dance", World.Anim(P.anim));

        P.SetVehicType(VehicType.Roller);
        // Without Reset, re-entering leaves the type as set by hand.
        ReEnter(trig);
        Assert.Equal(VehicType.Roller, P.vehicType);
        trig.Reset();
        // Reset also changes the feedback animation, and after it re-entry applies the type again.
        Assert.Equal("Cleaner_noPingu", World.Anim(feedback.state));
        ReEnter(trig);
        Assert.Equal(VehicType.Cleaner, P.vehicType);
    }

    [Fact]
    public void J32_AnimTrig_PlaysClipAtSpeed_ByPlayerOrFleer_SpeedOnlyAndStopper_FollowTarget_Reset()
    {
        World.Level(1);
        Animator door = World.Add<Animator>("door", 20, 0);
        PosMarker seat = World.Add<PosMarker>("seat", 8, 4);
        AnimTrig trig = AtPlayer<AnimTrig>(t =>
        {
            t.animator = door;
            t.clip = new AnimationClip { name = "open" };
            t.speed = 2;
            t.followAnimTarg = seat.gameObject;
            t.tweenDur = 0.2f;
        });
        // The clip plays on the door's animator at speed 2.
        Assert.Equal("open", door.playedState);
        Assert.Equal(2f, door.speed);
        // 0.3 outlasts the 0.2 tween that moves the player to the seat.
        Engine.Run(0.3f);
        Assert.Equal(seat.transform.position, World.PlayerPos);
        // The follow is stopped before Reset, and Reset sets the door to "nothing".
        P.StopFollowAnim();
        trig.Reset();
        Assert.Equal("nothing", door.playedState);

        Vector3 fleerPos = World.Fleer.transform.position;
        // This trigger sits on the fleer, not the player, and is expected to fire with
        // useFleerAsTriggerer.
        World.Trig<AnimTrig>(fleerPos.x, fleerPos.y + 1, t =>
        {
            t.animator = door;
            t.clip = new AnimationClip { name = "close" };
            t.useFleerAsTriggerer = true;
        });
        Engine.Step();
        Assert.Equal("close", door.playedState);

        AtPlayer<AnimTrig>(t =>
        {
            t.animator = door;
            t.clip = new AnimationClip { name = "close" };
            t.useSetSpeedOnly = true;
            t.speed = 0.5f;
            t.useAsAnimStopper = true;
        });
        // In speed-only and stopper mode the trigger sets the speed and disables the animator.
        Assert.Equal(0.5f, door.speed);
        Assert.False(door.enabled);
    }

    [Fact]
    public void J33_BadguyTrig_MovesTheBadguyToAParentWithDirectionAndPlaysItsAnimations()
    {
        World.Level(1);
        PosMarker spot = World.Add<PosMarker>("spot", 30, 2);
        AtPlayer<BadguyTrig>(t =>
        {
            t.useSetParent = true;
            t.parent = spot.transform;
            t.dir = -1;
            t.usePlayAnim = true;
            t.firstAnim = FleerAnim.Dog_walk;
            t.followingAnim = FleerAnim.Dog_idle;
            t.doLoopAnim = false;
        });
        Badguy badguy = LevelMg.inst.badguy;
        Assert.Equal(spot.transform.position, badguy.transform.position);
        // A dir of -1 is expected as a negative x scale on the badguy.
        Assert.True(badguy.transform.localScale.x < 0);
        Assert.Equal("Dog_walk", World.Anim(badguy.anim));
        // The first animation plays and the following one is queued after it.
        Assert.Equal("Dog_idle", badguy.anim.GetCurrent(0).Next.Animation);
    }

    [Fact]
    public void J34_BaggaTrig_TopColliderPlaysClip_ThreeHitModePlaysClip0To2ThenGone()
    {
        World.Level(1);
        // The Bagger type is set before the trigger is placed.
        P.SetVehicType(VehicType.Bagger);
        Animator rock = World.Add<Animator>("rock", 20, 0);
        // At y 2.6 the trigger box sits over the player.
        BaggaTrig trig = World.Trig<BaggaTrig>(0, 2.6f, t =>
        {
            t.animator = rock;
            t.clipStr = "crack";
            t.Use3HitMode = true;
        });
        for (int hit = 0; hit < 3; hit++)
        {
            Assert.True(trig.gameObject.activeSelf);
            // Moving the trigger 100 units away and back across two steps gives an exit and a
            // fresh enter, one hit each time.
            trig.transform.position += Vector3.right * 100;
            Engine.Step();
            trig.transform.position -= Vector3.right * 100;
            Engine.Step();
            // Hit n plays the clip name with n appended: crack0, crack1, crack2.
            Assert.Equal("crack" + hit, rock.playedState);
        }
        // After the third hit the trigger deactivates.
        Assert.False(trig.gameObject.activeSelf);
    }

    [Fact]
    public void J35_CamTrig_ObserveFreezesAndReturns_ShorterWithDebug_SizeColourScreenPos()
    {
        World.Level(1);
        // The 1.5 second run comes before the camera values are checked.
        Engine.Run(1.5f);
        Camera cam = Camera.main;
        PosMarker statue = World.Add<PosMarker>("statue", 30, 10);
        System.Action<CamTrig> observe = t =>
        {
            t.useObserve = true;
            t.objToObserve = statue.gameObject;
            t.observeDur = 1;
            t.inTweenDur = 0.5f;
            t.outTweenDur = 0.5f;
            t.observeCamSize = 4;
        };
        AtPlayer<CamTrig>(t =>
        {
            observe(t);
            t.useSetBgColor = true;
            t.bgColor = Color.green;
        });
        Assert.True(P.isFrozen);
        // 0.6 outlasts the 0.5 in-tween, so the camera sits over the statue at z -10 with size 4
        // and the new background colour.
        Engine.Run(0.6f);
        Assert.Equal(new Vector3(30, 10, -10), cam.transform.position);
        Assert.Equal(4f, cam.orthographicSize);
        Assert.Equal(Color.green, cam.backgroundColor);
        // The total of 2.1 seconds passes 0.5 in + 1 observe + 0.5 out, so the player is free, the
        // size is back at 7 and the camera is back near the player.
        Engine.Run(1.5f);
        Assert.False(P.isFrozen);
        Assert.Equal(7f, cam.orthographicSize, 2);
        Assert.True(cam.transform.position.x < 15);

        // With the debug flag set, the same observe is expected to freeze the player at 0.6 but
        // free it by 0.8.
        GameMg.inst.debug_IngnoreObserve = true;
        AtPlayer<CamTrig>(observe);
        Engine.Run(0.6f);
        Assert.True(P.isFrozen);
        Engine.Run(0.2f);
        Assert.False(P.isFrozen);
        AtPlayer<CamTrig>(observe);
        Engine.Run(0.3f);
        // Stopping the observe mid-way frees the player after one step and returns the camera.
        LevelMg.inst.cam.StopObserveInstantly();
        Engine.Step();
        Assert.False(P.isFrozen);
        Assert.True(cam.transform.position.x < 15);

        AtPlayer<CamTrig>(t =>
        {
            t.useSetCamSize = true;
            t.camSize = 10;
            t.useSetVehicScrenPos = true;
            t.vehicScreenPosX = 0;
            t.doFreeMoveReset = true;
        });
        Engine.Run(1.5f);
        Assert.Equal(10f, cam.orthographicSize, 2);
        // After 1.5 seconds the size has reached 10 and, with screen position 0, the camera's x is
        // within 1 of the player's.
        Assert.True(Mathf.Abs(cam.transform.position.x - World.PlayerPos.x) < 1);
    }

    [Fact]
    public void J36_FleerTrig_SetsThemeModeDirectionAnimationFleeDist_PauseEnds_FleerJumpsAndTeleports()
    {
        World.Level(1);
        Fleer fleer = World.Fleer;
        AtPlayer<FleerTrig>(t =>
        {
            t.usePlayerAsTriggerer = true;
            t.useSetTheme = true;
            t.theme = FleerTheme.ApeNofret;
            t.useSetMoveMode = true;
            t.moveMode = FleerMoveMode.Pause;
            t.pauseDur = 0.5f;
            t.fleerDir = -1;
            t.usePlayAnim = true;
            t.firstAnim = FleerAnim.ApeNofret_walk;
            t.showNofret = true;
            t.useSetFleeDist = true;
            t.fleeDist = 25;
            t.sound = SoundId.hit_gummi;
        });
        Assert.Equal(FleerTheme.ApeNofret, fleer.theme);
        // A fleer direction of -1 flips the fleer's Spine child to a negative x scale.
        Assert.Equal(-0.6f, fleer.transform.Find("SpineFleer").localScale.x);
        Assert.Equal("ApeNofret_walk", World.Anim(fleer.anim));
        // showNofret sets the attachment checked here.
        Assert.Equal("nofrete", fleer.skel.attachments["nofrex"]);
        Assert.Equal(25f, fleer.fleeDist);
        Assert.Equal(new[] { "hit_gummi" }, World.Playing());
        float x = fleer.transform.position.x;
        // At 0.4 the 0.5 pause still holds the fleer in place, and by 0.9 it has moved.
        Engine.Run(0.4f);
        Assert.Equal(x, fleer.transform.position.x);
        Engine.Run(0.5f);
        Assert.NotEqual(x, fleer.transform.position.x);

        PosMarker target = World.Add<PosMarker>("target", 80, 5);
        Vector3 pos = fleer.transform.position;
        // This trigger sits on the fleer; the jump animation is expected on track 1 and the
        // teleport to reach the target within one step.
        World.Trig<FleerTrig>(pos.x, pos.y + 1, t =>
        {
            t.useJumpBoost = true;
            t.boost = new Vector2(0, 10);
            t.useDoTeleport = true;
            t.teleportTarg = target.transform;
        });
        Engine.Step();
        Assert.Equal("xApeNofret_jump", World.Anim(fleer.anim, 1));
        Assert.Equal(new Vector3(80, 5, 0), fleer.transform.position);
    }

    [Fact]
    public void J37_Obstacles_SpawnerReleasesAtSpawnTimesAndStartsOver_PauseFreezes_StopperResets_SpawnPointMoves()
    {
        World.Level(1);
        // Home positions 60 and 61 are what the stopper restores at the end.
        MovingObstac first = Scenes.Make("first", null, 60, 0).AddComponent<MovingObstac>(), second = World.Add<MovingObstac>("second", 61, 0);
        ObstacsSpawner spawner = World.Add<ObstacsSpawner>("spawner", 0, 0, s =>
        {
            s.movingObstacs = new[] { first, second };
            // Spawn times 0 and 1 within a duration of 2 release first at once and second a second
            // later, and the cycle then starts over.
            s.spawnTimes = new[] { 0f, 1 };
            s.spawnObj = World.Add<PosMarker>("spawnPoint", 40, 3).gameObject;
            s.groundMask = 1 << Scenes.GroundLayer;
            s.duration = 2;
        });
        AtPlayer<ObstacsTrig>(t => t.obstacsSpawner = spawner);
        Engine.Run(0.04f);
        Assert.Equal(0f, first.transform.position.y);
        // Released at the spawn point's x but at ground height 0, found through groundMask, not at
        // the marker's 3.
        Assert.InRange(first.transform.position.x, 39.8f, 40);
        Assert.Equal(61f, second.transform.position.x);
        Engine.Run(1.1f);
        // After 1.14 seconds first has moved left toward about 35, and second was released near
        // 40.
        Assert.InRange(first.transform.position.x, 35.2f, 36);
        Assert.InRange(second.transform.position.x, 39, 40);
        Engine.Run(1);
        // After 2.14 seconds the 2 second cycle has restarted, and first is back near the spawn
        // point.
        Assert.InRange(first.transform.position.x, 39.5f, 40);

        spawner.PauseAll();
        Vector3 paused = second.transform.position;
        Engine.Run(0.5f);
        // PauseAll holds second where it was.
        Assert.Equal(paused, second.transform.position);

        AtPlayer<ObstacsTrig>(t =>
        {
            t.obstacsSpawner = spawner;
            t.useSetSpawnPos = true;
            t.newSpawnPos = World.Add<PosMarker>("newSpawn", 70, 3).transform;
        });
        Assert.Equal(new Vector3(70, 3, 0), spawner.spawnObj.transform.position);
        AtPlayer<ObstacsTrig>(t =>
        {
            t.obstacsSpawner = spawner;
            t.useAsStopper = true;
        });
        // The stopper puts both obstacles back at their home positions.
        Assert.Equal(new Vector3(60, 0, 0), first.transform.position);
        Assert.Equal(new Vector3(61, 0, 0), second.transform.position);
    }

    [Fact]
    public void J38_SoundTrig_PlaysFxStartsStopsBgAndRollLoop_SetsListenBadGuy_ConsumedUnlessHindered_TopOrGround()
    {
        World.Level(1);
        SoundTrig fx = AtPlayer<SoundTrig>(t => t.soundId = SoundId.hit_gummi);
        Assert.Equal(new[] { "hit_gummi" }, World.Playing());
        // A plain sound trigger plays its fx and then deactivates.
        Assert.False(fx.gameObject.activeSelf);
        // Waiting lets the fx finish, so it is gone from the next checks.
        Engine.Run(1.1f);

        AtPlayer<SoundTrig>(t =>
        {
            t.commandType = SoundTrig.CommandType.StartBgSound;
            t.soundId = SoundId.loop_kurbel;
        });
        AtPlayer<SoundTrig>(t =>
        {
            t.commandType = SoundTrig.CommandType.StartRollLoop;
            t.soundId = SoundId.fx_slurp;
        });
        // The roll channel is listed before the background channel.
        Assert.Equal(new[] { "fx_slurp", "loop_kurbel" }, World.Playing());
        AtPlayer<SoundTrig>(t => t.commandType = SoundTrig.CommandType.StopRollLoop);
        AtPlayer<SoundTrig>(t => t.commandType = SoundTrig.CommandType.StopBgSound);
        // The background clip is still listed after StopBgSound while a tween runs on SoundMg, so
        // it fades rather than stopping at once.
        Assert.Equal(new[] { "loop_kurbel" }, World.Playing());
        Assert.True(LeanTween.isTweening(SoundMg.inst.gameObject));

        SoundTrig listen = AtPlayer<SoundTrig>(t =>
        {
            t.commandType = SoundTrig.CommandType.SetListenBadGuy;
            t.listenBadGuy = true;
            t.hinderConsume = true;
            t.checkGround = false;
            // Placed 2.6 above the player and checking only the top, this trigger sets
            // listenBadGuy and stays active because hinderConsume is set.
            t.checkTop = true;
        }, 2.6f);
        Assert.True(SoundMg.inst.listenBadGuy);
        Assert.True(listen.gameObject.activeSelf);
        // A plain fx trigger placed 2.8 above the player is expected not to play.
        AtPlayer<SoundTrig>(t => t.soundId = SoundId.hit_gummi, 2.8f);
        Assert.DoesNotContain("hit_gummi", World.Playing());
    }
}
