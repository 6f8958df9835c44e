using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ActorTests
{
    [Fact]
    public void J39_Fleer_FleesToItsDistanceAndNoFurther_Animations_MoveMode_ConveyGround_EventSounds()
    {
        World.Level(1);
        Fleer fleer = World.Fleer;
        Engine.Run(3);
        Assert.InRange(fleer.transform.position.x - World.PlayerPos.x, 12, 16);
        Assert.Equal("Dog_idle", World.Anim(fleer.anim));
        World.Press(KeyCode.RightArrow, 3);
        float maxGap = 0;
        for (int i = 0; i < 100; i++)
        {
            Engine.Step();
            maxGap = System.Math.Max(maxGap, fleer.transform.position.x - World.PlayerPos.x);
        }
        Assert.InRange(maxGap, 12, 16);
        Assert.Equal("Dog_run", World.Anim(fleer.anim));
        fleer.anim.RaiseEvent("fx_slurp");
        Assert.Equal(new[] { "fx_slurp" }, World.Playing());

        fleer.SetMoveMode(FleerMoveMode.Move);
        float x = fleer.transform.position.x;
        Engine.Run(0.5f);
        Assert.Equal(x + 11, fleer.transform.position.x, 0);
        fleer.SetMoveMode(FleerMoveMode.Idle);
        x = fleer.transform.position.x;
        Engine.Run(0.5f);
        Assert.Equal(x, fleer.transform.position.x, 1);

        World.Ground<ConveyProps>(200, 2, 40, c => c.conveyDir = -1);
        fleer.transform.position = new Vector3(200, 5, 0);
        Engine.Run(1);
        Assert.Equal(-0.6f, fleer.transform.Find("SpineFleer").localScale.x);
        fleer.anim.RaiseEvent("fx_slurp");
        Assert.Empty(World.Playing());

        World.Ground<PosMarker>(300, 2, 40, null, Scenes.WaterLayer);
        fleer.SetTheme(FleerTheme.xDogSwim);
        fleer.transform.position = new Vector3(300, 6, 0);
        Engine.Run(0.8f);
        Assert.Equal(2, fleer.transform.position.y, 1);
    }

    [Fact]
    public void J40_Badguy_AnimationsStillPoseAndEventSoundsWhileVisible()
    {
        World.Level(1);
        Badguy badguy = LevelMg.inst.badguy;
        badguy.PlayAnim(FleerAnim.Dog_run, false, FleerAnim.Dog_idle);
        Assert.Equal("Dog_idle", badguy.anim.GetCurrent(0).Next.Animation);
        badguy.PlayStill(FleerAnim.Dog_walk);
        Assert.Equal(0f, badguy.anim.GetCurrent(0).TimeScale);
        badguy.anim.RaiseEvent("hit_gummi");
        Assert.Equal(new[] { "hit_gummi" }, World.Playing());
        Engine.Run(1.1f);
        badguy.gameObject.SetActive(false);
        badguy.anim.RaiseEvent("hit_gummi");
        Assert.Empty(World.Playing());
    }

    [Fact]
    public void J41_Camera_FollowsThePlayerAtItsScreenPosition_FreezeHolds_ShakeShakes()
    {
        World.Level(1);
        Engine.Run(1.5f);
        Transform cam = Camera.main.transform;
        Assert.InRange(cam.position.x - World.PlayerPos.x, 7.9f, 9.5f);
        World.Press(KeyCode.RightArrow, 3);
        Engine.Run(2);
        Assert.True(World.PlayerPos.x > 10);
        Assert.InRange(cam.position.x - World.PlayerPos.x, 7.9f, 9.5f);

        LevelMg.inst.cam.SetFreeze(true);
        Vector3 held = cam.position;
        Engine.Run(0.5f);
        Assert.Equal(held, cam.position);
        LevelMg.inst.cam.SetFreeze(false);
        Engine.Run(2);
        float y = cam.position.y;
        LevelMg.inst.cam.Shake(1);
        Engine.Step();
        Assert.NotEqual(y, cam.position.y);
    }

    [Fact]
    public void J42_Sound_FreeChannels_AllBusy_BgFade_RollVolume_FxLoop_AccelSilentInRoll_DistancePan()
    {
        World.Level(1);
        SoundMg sm = SoundMg.inst;
        StringWriter output = new StringWriter();
        TextWriter stdout = System.Console.Out;
        System.Console.SetOut(output);
        for (int i = 0; i < 5; i++)
        {
            sm.PlayFxSound(i < 4 ? SoundId.hit_gummi : SoundId.fx_slurp, 1);
        }
        System.Console.SetOut(stdout);
        Assert.Contains("all 4   chans are occupied", output.ToString());
        Assert.All(sm.fxChans, c => Assert.InRange(c.pitch, 0.97f, 1.03f));
        Assert.DoesNotContain("fx_slurp", World.Playing());
        Engine.Run(1.1f);

        sm.StartFxLoop(SoundId.fx_slurp, 1);
        Engine.Run(1.5f);
        Assert.Equal(new[] { "fx_slurp" }, World.Playing());
        sm.StopFxLoop();

        sm.StartBgSound(SoundId.loop_kurbel, 0.8f);
        Engine.Run(1);
        Assert.InRange(sm.bgChan.volume, 0.3f, 0.7f);
        sm.StopBgSound();
        Engine.Run(2);
        Assert.InRange(sm.bgChan.volume, 0.01f, 0.5f);
        Engine.Run(2.1f);
        Assert.False(sm.bgChan.isPlaying);
        sm.StartBgSound(SoundId.loop_kurbel, 0.8f);
        sm.StopBgSound();
        Engine.Run(1);
        sm.StartBgSound(SoundId.loop_kurbel, 0.8f);
        Engine.Run(4.1f);
        Assert.True(sm.bgChan.isPlaying);
        Assert.Equal(0.8f, sm.bgChan.volume, 3);
        sm.BgSoundStopCompletely();

        sm.StartRollLoop(SoundId.loop_kurbel);
        World.Player.roller_R = SoundId.hit_gummi;
        World.Press(KeyCode.RightArrow, 3);
        Engine.Run(1);
        Assert.Equal(World.Player.velTotal.magnitude / 12, sm.rollChan.volume, 3);
        Assert.Equal(new[] { "loop_kurbel" }, World.Playing());
        sm.StopRollLoop();

        Transform src = World.Add<PosMarker>("src", World.PlayerPos.x + 5, 0).transform;
        sm.PlayDistCheckFxSound(SoundId.hit_gummi, 1, src, 10);
        AudioSource chan = sm.fxChans.First(c => c.isPlaying);
        Assert.Equal(0.5f, chan.volume, 3);
        Assert.Equal(0.375f, chan.panStereo, 3);
        Engine.Run(1.1f);
        src.position = World.PlayerPos + Vector3.right * 20;
        sm.PlayDistCheckFxSound(SoundId.hit_gummi, 1, src, 10);
        Assert.Empty(World.Playing());
    }

    [Fact]
    public void J43_Coin_FliesToThePlayerWithin3Units_VanishesAt0_5_Reset()
    {
        World.Level(1);
        Coin coin = World.Add<Coin>("coin", 10, 2);
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(10, 2, 0), coin.transform.position);
        World.Drop(8, 0, 0.06f);
        Assert.True(coin.transform.position.x < 10);
        Engine.Run(0.5f);
        Assert.False(coin.gameObject.activeSelf);
        coin.Reset();
        Assert.Equal(new Vector3(10, 2, 0), coin.transform.position);
    }

    [Fact]
    public void J44_Parallax_TaskElementsMoveWithTheCameraByTheirFactorWhileTheTaskRuns()
    {
        World.Level(1);
        Task task = World.CurTask;
        ParallaxEl hills = World.Add<ParallaxEl>("hills", 0, 5, e => e.factor = 0.5f, task.transform);
        task.parallaxCons = new[] { hills };
        task.Init(null);
        Assert.False(hills.gameObject.activeSelf);
        LevelMg.inst.RestartTask(true);
        Engine.Run(1.5f);
        float cam0 = Camera.main.transform.position.x, x0 = hills.transform.position.x;
        World.Press(KeyCode.RightArrow, 3);
        Engine.Run(1);
        float moved = Camera.main.transform.position.x - cam0;
        Assert.True(moved > 2);
        Assert.Equal(x0 + moved * 0.5f, hills.transform.position.x, 2);
        task.Stop();
        float x1 = hills.transform.position.x;
        Engine.Run(1);
        Assert.Equal(x1, hills.transform.position.x);
    }
}
