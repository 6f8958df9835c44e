using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    static void FinishStory()
    {
        float x = World.CurTask.playerSpawn.transform.position.x;
        World.Drop(x + 19.5f, 0, 0.1f);
        World.Drop(x + 39.5f, 0, 0.1f);
    }

    static float Alpha(string panel) { return GameObject.Find(panel).GetComponent<CanvasGroup>().alpha; }

    [Fact]
    public void J7_TaskStart_SetsCameraSoundBadguyPlayerFleerAndCover_LevelStartSwitchesTriggersOff()
    {
        World.Level(1);
        Assert.False(LevelMg.inst.stories[1].tasks[1].transform.Find("TaskEnd").gameObject.activeSelf);
        Task task = World.CurTask;
        task.cameraSize = 9;
        task.vehicScreenPosX = 0;
        task.ambientSound = SoundId.loop_kurbel;
        task.vehicType = VehicType.Boat;
        task.vehicDisplayDir = -1;
        task.fleerTheme = FleerTheme.ApeNofret;
        task.fleerMoveMode = FleerMoveMode.Idle;
        task.fleerAnim = FleerAnim.ApeNofret_walk;
        task.fleeDist = 20;
        task.badguyParent = World.Add<PosMarker>("badguySpot", 5, 3).transform;
        task.badguyDir = -1;
        task.badguyAnim = FleerAnim.Dog_run;
        Camera.main.backgroundColor = Color.red;
        World.Player.transform.position = new Vector3(7, 0, 0);

        LevelMg.inst.RestartTask(true);
        Assert.Equal(new Vector3(0, 0.5f, 0), World.PlayerPos);
        Assert.Equal(VehicType.Boat, World.Player.vehicType);
        Assert.Equal(-0.4f, World.Player.transform.Find("SpinePingu").localScale.x);
        Assert.Equal(GameMg.inst.defaultBgColor, Camera.main.backgroundColor);
        Assert.Equal(new Vector3(10, 0.5f, 0), World.Fleer.transform.position);
        Assert.Equal(FleerTheme.ApeNofret, World.Fleer.theme);
        Assert.Equal("ApeNofret_walk", World.Anim(World.Fleer.anim));
        Assert.Equal(20, World.Fleer.fleeDist);
        Assert.Equal(task.badguyParent, LevelMg.inst.badguy.transform.parent);
        Assert.True(LevelMg.inst.badguy.transform.localScale.x < 0);
        Assert.Equal("Dog_run", World.Anim(LevelMg.inst.badguy.anim));
        Assert.Equal(1f, Alpha("blackcover"));
        Assert.True(World.CurTask.transform.Find("TaskEnd").gameObject.activeSelf);

        Engine.Run(4);
        Assert.Equal(9f, Camera.main.orthographicSize, 2);
        Assert.True(Mathf.Abs(Camera.main.transform.position.x - World.PlayerPos.x) < 1);
        Assert.Contains("loop_kurbel", World.Playing());
        Assert.Equal(0f, Alpha("blackcover"));

        task.ambientSound = SoundId.None;
        LevelMg.inst.RestartTask(true);
        Assert.DoesNotContain("loop_kurbel", World.Playing());
    }

    [Fact]
    public void J8_TaskEnd_StopsSpawnerAndTaskAndStartsNextWithoutMovingPlayerOrFleer()
    {
        World.Level(1);
        AnimTrig animTrig = World.Trig<AnimTrig>(500, 0, t => t.animator = t.gameObject.AddComponent<Animator>());
        MovingObstac obstac = World.Add<MovingObstac>("obstac", 60, 0);
        ObstacsSpawner spawner = World.Add<ObstacsSpawner>("spawner", 0, 0, s =>
        {
            s.movingObstacs = new[] { obstac };
            s.spawnTimes = new[] { 0f };
            s.spawnObj = World.Add<PosMarker>("spawnPoint", 50, 0).gameObject;
        });
        World.CurTask.Init(null);
        LevelMg.inst.RestartTask(true);
        Engine.Run(0.5f);
        LevelMg.inst.RegisterSpawner(spawner);
        spawner.RestartSpawning();
        Engine.Run(0.5f);
        Assert.True(obstac.transform.position.x < 50);

        Task first = World.CurTask;
        Vector3 fleerPos = World.Fleer.transform.position;
        World.Drop(19.5f, 0, 0.04f);
        Assert.Equal(1, GameMg.inst.taskId);
        Assert.Equal(19.5f, World.PlayerPos.x, 1);
        Assert.True(Vector2.Distance(fleerPos, World.Fleer.transform.position) < 2);
        Assert.False(first.transform.Find("TaskEnd").gameObject.activeSelf);
        Assert.Equal("nothing", animTrig.animator.playedState);
        Assert.Equal(new Vector3(60, 0, 0), obstac.transform.position);
        Assert.True(World.CurTask.transform.Find("TaskEnd").gameObject.activeSelf);
    }

    [Fact]
    public void J9_StoryDone_FreezesInJoy_DrumRoll_UnlocksAndSavesNextStory_BlindCoverAfter3_5s()
    {
        World.Level(1);
        SoundMg.inst.StartBgSound(SoundId.loop_kurbel, 1);
        PlayerPrefs.SetInt("S_2", 1);
        FinishStory();
        Assert.True(World.Player.isFrozen);
        Assert.Equal("Roller_joy", World.Anim(World.Player.anim));
        Assert.Equal(new[] { "trig_drumRoll" }, World.Playing());
        Assert.Equal(2, GameMg.inst.storyId);
        Assert.Contains("S_2=0", File.ReadAllLines("PlayerPrefs.txt"));
        Engine.Run(3.3f);
        Assert.Equal(0f, Alpha("blindcover"));
        Engine.Run(0.2f);
        Assert.Equal(1f, Alpha("blindcover"));
    }

    [Fact]
    public void J10_NextStory_RestartsInSameSceneOrLoadsTheNextScene()
    {
        World.Level(1);
        FinishStory();
        GuiMg.inst.OnNextStoryButtClick();
        Assert.Equal(0, GameMg.inst.taskId);
        Assert.Equal(new Vector3(100, 0.5f, 0), World.PlayerPos);
        Assert.False(World.Player.isFrozen);

        World.Level(4);
        FinishStory();
        GuiMg.inst.OnNextStoryButtClick();
        Assert.Equal(1f, GameObject.Find("loadFeedback").GetComponent<CanvasGroup>().alpha);
        Engine.Run(0.5f);
        Assert.Equal("s_baustelle", SceneManager.GetActiveScene().name);
        Assert.Equal(5, GameMg.inst.storyId);
        Assert.Equal(0f, World.PlayerPos.x);
    }

    [Fact]
    public void J11_Death_FreezesPausesStopsSoundsFadesCoverAndRestartsAfter4s()
    {
        World.Level(1);
        AnimTrig animTrig = World.Trig<AnimTrig>(500, 0, t => t.animator = t.gameObject.AddComponent<Animator>());
        World.CurTask.Init(null);
        LevelMg.inst.RestartTask(true);
        Engine.Run(0.5f);
        SoundMg.inst.StartBgSound(SoundId.loop_kurbel, 1);
        World.Drop(5, 0, 0.1f);
        World.Trig<TaskTrig>(5, 0.5f, t => t.commandType = TaskTrig.CommandType.Death);
        Engine.Run(0.04f);
        Assert.True(World.Player.isFrozen);
        Assert.Equal("Roller_deadkompact", World.Anim(World.Player.anim));
        Assert.Equal(new[] { "crash_hofall_ph3" }, World.Playing());
        Assert.Equal(0f, animTrig.animator.speed);
        Engine.Run(2);
        Assert.True(Alpha("blackcover") > 0.5f);
        Engine.Run(2);
        Assert.Equal(0f, World.PlayerPos.x);
        Assert.False(World.Player.isFrozen);

        World.Level(1, g => g.debug_IgnoreDeath = true);
        World.Trig<TaskTrig>(0, 0.5f, t => t.commandType = TaskTrig.CommandType.Death);
        Engine.Run(0.04f);
        Assert.True(World.Player.isFrozen);
        Engine.Run(2);
        Assert.False(World.Player.isFrozen);
        Assert.Empty(World.Playing());
    }

    [Fact]
    public void Death_AnimationAndCrashSoundFollowTheVehicle()
    {
        World.Level(1);
        World.Player.SetVehicType(VehicType.Boat);
        LevelMg.inst.OnDeath("Roller_dead");
        Assert.Equal("Boat_dead", World.Anim(World.Player.anim));
        Assert.Equal(new[] { "trig_bootPlatz" }, World.Playing());

        World.Level(1);
        World.Player.SetVehicType(VehicType.Ballon);
        LevelMg.inst.OnDeath("None");
        Assert.Equal(new[] { "vehic_ballonZu" }, World.Playing());
        Assert.NotEqual("None", World.Anim(World.Player.anim));
    }

    [Fact]
    public void J12_DebugDisplay_LogsAndFpsWithShowFps_HiddenWithout()
    {
        World.Level(1, g => g.debug_showFPS = true);
        Engine.Run(0.6f);
        Assert.Equal("FPS: 50.00", GameObject.Find("Tf2").GetComponent<Text>().text);
        LevelMg.inst.Log("hello", 1);
        Assert.Equal("hello", GameObject.Find("Tf1").GetComponent<Text>().text);

        World.Level(1);
        Assert.Null(GameObject.Find("Tf1"));
        Assert.Null(GameObject.Find("Tf2"));
    }
}
