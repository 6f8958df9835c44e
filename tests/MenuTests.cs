using System.IO;
using System.Linq;
using SVGImporter;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void J1_StoryProgress_UnlocksAllOnFirstStart_SurvivesRestart_DebugClearWipes()
    {
        World.Menu();
        Assert.Equal(1, PlayerPrefs.GetInt("S_initFlag"));
        Assert.All(Enumerable.Range(0, 15), i => Assert.False(GameMg.inst.PP_isStoryLocked(i)));
        PlayerPrefs.SetInt("S_3", 1);
        PlayerPrefs.Save();

        World.Menu(keepProgress: true);
        Assert.True(GameMg.inst.PP_isStoryLocked(3));

        World.Menu(true, g => g.debug_clearPlayerPrefs = true);
        Assert.False(GameMg.inst.PP_isStoryLocked(3));
    }

    [Fact]
    public void J2_StorySelectors_LockedDimmedAndUnclickable_UnlockedShowNoLock_MusicPlays()
    {
        World.Menu();
        PlayerPrefs.SetInt("S_5", 1);
        PlayerPrefs.Save();
        World.Menu(keepProgress: true);

        SVGImage locked = World.Selector(5).GetComponent<SVGImage>();
        Assert.Equal(0.4f, locked.color.a);
        Assert.False(locked.raycastTarget);
        Assert.True(locked.transform.Find("lock").GetComponent<SVGImage>().enabled);
        SVGImage open = World.Selector(0).GetComponent<SVGImage>();
        Assert.Equal(1f, open.color.a);
        Assert.True(open.raycastTarget);
        Assert.False(open.transform.Find("lock").GetComponent<SVGImage>().enabled);
        Assert.True(GuiMg.inst.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void J3_ScreenSelector_ShowsOnlyItsScreen()
    {
        World.Menu();
        GuiMg.inst.OnScreenSelectorClick(2);
        Assert.Equal(new[] { 0f, 0f, 1f }, Enumerable.Range(0, 3).Select(i => GameObject.Find("screen_" + i).GetComponent<CanvasGroup>().alpha));
    }

    [Fact]
    public void J4_StartStory_ShowsLoadFeedbackAndLoadsItsSceneAtFirstTask()
    {
        string[] expected = { "s_reichstag", "s_museum", "s_museum", "s_museum", "s_museum", "s_baustelle", "s_baustelle",
            "s_airport", "s_airport", "s_alex", "s_alex", "s_bahnhof", "s_bahnhof", "s_bahnhof", "s_tvtower" };
        for (int n = 0; n < 15; n++)
        {
            World.Menu();
            GuiMg.inst.OnStorySelectorClick(World.Selector(n));
            Assert.Equal(1f, GameObject.Find("loadFeedback").GetComponent<CanvasGroup>().alpha);
            Assert.Equal("Selector", SceneManager.GetActiveScene().name);
            Engine.Run(0.5f);
            Assert.Equal(expected[n], SceneManager.GetActiveScene().name);
            Assert.Equal(0, GameMg.inst.taskId);
            Assert.True(World.CurTask.GetComponentInChildren<TaskTrig>() != null);
            Assert.Equal(World.CurTask.playerSpawn.transform.position.x, World.PlayerPos.x);
        }
    }

    [Fact]
    public void J5_StoryNumbering_LocalAndGlobalIdsAtTheEdgesOfScenes()
    {
        World.Level(4);
        Assert.Equal(3, GameMg.inst.GetLocalStoryId());
        Assert.Equal(4, GameMg.inst.GetGlobalStoryId(3));
        Assert.Equal(1, GameMg.inst.GetGlobalStoryId(0));
        World.Level(5);
        Assert.Equal(0, GameMg.inst.GetLocalStoryId());
        Assert.Equal(6, GameMg.inst.GetGlobalStoryId(1));
        World.Level(14);
        Assert.Equal(0, GameMg.inst.GetLocalStoryId());
        Assert.Equal(14, GameMg.inst.GetGlobalStoryId(0));
    }

    [Fact]
    public void J6_BackToMenu_StopsSoundsAndTweensAndLoadsSelector_StartLoadSceneLoadsByName()
    {
        World.Level(1);
        SoundMg.inst.StartBgSound(SoundId.loop_kurbel, 1);
        SoundMg.inst.StartRollLoop(SoundId.hit_gummi);
        SoundMg.inst.StartFxLoop(SoundId.fx_slurp, 1);
        GuiMg.inst.LoadMenuScene();
        Assert.Empty(World.Playing());
        Assert.False(LeanTween.isTweening(Camera.main.gameObject));
        Engine.Step();
        Assert.Equal("Selector", SceneManager.GetActiveScene().name);

        GuiMg.inst.StartLoadScene("s_alex");
        Engine.Run(0.1f);
        Assert.Equal("s_alex", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J50_ExampleProgram_StartsInMenu_TakesCommands_PrintsStatus()
    {
        TextWriter stdout = System.Console.Out;
        StringWriter output = new StringWriter();
        Engine.Clear();
        File.WriteAllText("PlayerPrefs.txt", "S_initFlag=1\nS_7=1\n");
        System.Console.SetIn(new StringReader("story 7\nstory 1\nwait 1\nright\nright\nright\nwait 5\nbogus\n"));
        System.Console.SetOut(output);
        try
        {
            Program.Main();
        }
        finally
        {
            System.Console.SetOut(stdout);
        }
        string[] lines = output.ToString().Split('\n').Where(l => l.StartsWith("t=") || l.StartsWith("commands")).ToArray();
        Assert.StartsWith("t=0.04 scene=Selector story=0 task=0", lines[0]);
        Assert.Contains("story 7 is locked", output.ToString());
        Assert.StartsWith("t=0.04 scene=Selector story=0 task=0", lines[1]);
        Assert.Contains("scene=s_museum story=1 task=0 player=", lines[3]);
        Assert.Contains("scene=s_museum story=1 task=1", lines[7]);
        Assert.StartsWith("commands:", lines[8]);
    }
}
