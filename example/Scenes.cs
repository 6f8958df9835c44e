// Builds the game's scenes in code, as placeholders for the scene files that don't exist: only the
// objects the scripts look up by name and what it takes to play a story through.
using System;
using System.Linq;
using Spine.Unity;
using SVGImporter;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the scene SceneManager reports loaded, either the Selector menu or a level whose story
/// count follows from its name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Layer numbers, turned into bit masks below: ground 1 &lt;&lt; 8 = 256, side 1 &lt;&lt; 9 =
    /// 512, water 1 &lt;&lt; 4 = 16.
    /// </summary>
    public const int GroundLayer = 8;
    public const int SideLayer = 9;
    public const int WaterLayer = 4;
    /// <summary>
    /// Parallel to numStoriesInScenes, so index 1, "s_museum", gets 4 stories. The counts add up to
    /// 15, the number of story selectors BuildSelector makes.
    /// </summary>
    public static readonly string[] sceneNames = { "s_reichstag", "s_museum", "s_baustelle", "s_airport", "s_alex", "s_bahnhof", "s_tvtower" };
    static readonly int[] numStoriesInScenes = { 1, 4, 2, 2, 2, 3, 1 };

    // subscribes the builder to scene loads and loads the menu
    public static void Start()
    {
        // The handler is added before the load so the first scene is built too. Calling Start
        // twice would add it again and build every later scene twice.
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
        SceneManager.LoadScene("Selector");
    }

    /// <summary>
    /// Any other name builds nothing.
    /// </summary>
    public static void Build(string sceneName)
    {
        int sceneId = Array.IndexOf(sceneNames, sceneName);
        if (sceneName == "Selector")
        {
            BuildSelector();
        }
        else if (sceneId >= 0)
        {
            BuildLevel(numStoriesInScenes[sceneId]);
        }
    }

    // an inactive object: add and set its scripts, then activate it, as a scene's fields are set before Awake
    public static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        // A null parent leaves the object at the root. The position is local to the parent, with z
        // always 0.
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Only a CanvasGroup takes the alpha, so for Text or ParticleSystem it is ignored. The object
    /// is activated at once, so this fits only components that need no fields set before waking.
    /// </summary>
    static T Panel<T>(string name, float alpha) where T : Component, new()
    {
        GameObject go = Make(name);
        T c = go.AddComponent<T>();
        if (c is CanvasGroup cg)
        {
            cg.alpha = alpha;
        }
        go.SetActive(true);
        return c;
    }

    static void BuildSelector()
    {
        GameObject gameMg = Make("GameMg");
        gameMg.AddComponent<GameMg>().defaultBgColor = new Color(0.5f, 0.7f, 0.9f);
        gameMg.SetActive(true);

        AddGuiMg();
        // Fifteen selectors with ids 0 to 14, each with a child named lock that becomes active
        // along with its parent.
        for (int i = 0; i < 15; i++)
        {
            GameObject sel = Make("storySelector_" + i);
            sel.AddComponent<StorySelector>().id = i;
            sel.AddComponent<SVGImage>();
            Make("lock", sel.transform).AddComponent<SVGImage>().gameObject.SetActive(true);
            sel.SetActive(true);
        }
        Panel<CanvasGroup>("loadFeedback", 0);
        // screen_0 starts shown and the other two hidden. Its existence is what Program checks
        // before accepting a screen command.
        Panel<CanvasGroup>("screen_0", 1);
        Panel<CanvasGroup>("screen_1", 0);
        Panel<CanvasGroup>("screen_2", 0);
    }

    static void AddGuiMg()
    {
        GameObject gui = Make("GuiMg");
        // The 60-second menu clip is in place before GuiMg is added, so the AudioSource already
        // exists when GuiMg wakes.
        gui.AddComponent<AudioSource>().clip = new AudioClip("music_menu", 60);
        gui.AddComponent<GuiMg>();
        gui.SetActive(true);
    }

    /// <summary>
    /// LevelMg is created and activated last, after every other object and with its stories array
    /// already filled.
    /// </summary>
    static void BuildLevel(int numStories)
    {
        GameObject player = Make("Player");
        GameObject spinePingu = Make("SpinePingu", player.transform);
        spinePingu.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        spinePingu.AddComponent<MeshRenderer>();
        Vehicle vehicle = player.AddComponent<Vehicle>();
        vehicle.spineComponent = spinePingu.AddComponent<SkeletonAnimation>();
        PlatformCtrl ctrl = player.AddComponent<PlatformCtrl>();
        ctrl.groundMask = 1 << GroundLayer;
        ctrl.sideMask = 1 << SideLayer;
        player.AddComponent<InputMg>();
        Make("GroundCollider", spinePingu.transform).AddComponent<CapsuleCollider2D>().gameObject.SetActive(true);
        GameObject top = Make("TopCollider", spinePingu.transform, 0, 4);
        top.AddComponent<CircleCollider2D>();
        top.AddComponent<BoneFollower>();
        top.SetActive(true);
        Make("ShitCollider", spinePingu.transform, 4, 0.5f).AddComponent<CircleCollider2D>().gameObject.SetActive(true);
        // Children are activated while their parents are still inactive. The whole player
        // therefore wakes only at the next line, with Vehicle's spineComponent and both masks
        // already set.
        spinePingu.SetActive(true);
        player.SetActive(true);

        GameObject fleerGo = Make("Fleer");
        GameObject spineFleer = Make("SpineFleer", fleerGo.transform);
        spineFleer.AddComponent<MeshRenderer>();
        Fleer fleer = fleerGo.AddComponent<Fleer>();
        fleer.spineComponent = spineFleer.AddComponent<SkeletonAnimation>();
        SimplePfCtrl fleerCtrl = fleerGo.AddComponent<SimplePfCtrl>();
        fleerCtrl.groundMask = 1 << GroundLayer;
        fleerCtrl.waterMask = 1 << WaterLayer;
        spineFleer.SetActive(true);
        Make("FleerColl", fleerGo.transform, 0, 1).AddComponent<BoxCollider2D>().gameObject.SetActive(true);
        fleerGo.SetActive(true);

        GameObject badguyGo = Make("Badguy");
        SkeletonAnimation badguySkel = badguyGo.AddComponent<SkeletonAnimation>();
        badguyGo.AddComponent<MeshRenderer>();
        badguyGo.AddComponent<Badguy>().spineComponent = badguySkel;
        badguyGo.SetActive(true);

        GameObject camGo = Make("Main Camera", null, 0, 0);
        // Camera.main finds the camera by this tag. Size 7 is half the view height, and at a 16:9
        // aspect the half-width is about 12.44.
        camGo.tag = "MainCamera";
        camGo.AddComponent<Camera>().orthographicSize = 7;
        camGo.AddComponent<CameraMg>();
        camGo.SetActive(true);

        Panel<ParticleSystem>("StarPartics", 0);
        Panel<Text>("Tf1", 0);
        Panel<Text>("Tf2", 0);
        GameObject blackImg = Make("BlackImg");
        blackImg.AddComponent<RectTransform>();
        blackImg.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        blackImg.SetActive(true);
        // A level starts fully covered by blackcover at alpha 1, with blindcover clear; Status
        // prints both alphas.
        Panel<CanvasGroup>("blackcover", 1);
        Panel<CanvasGroup>("blindcover", 0);
        Panel<CanvasGroup>("loadFeedback", 0);
        AddGuiMg();
        AddSoundMg();

        GameObject ground = Make("Ground");
        ground.layer = GroundLayer;
        // A flat ground line at y = 0 from x = -100 to 1000. The furthest TaskEnd, at 340 in a
        // 4-story level, lies well inside it.
        ground.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(-100, 0), new Vector2(1000, 0) };
        ground.SetActive(true);

        Story[] stories = new Story[numStories];
        for (int s = 0; s < numStories; s++)
        {
            GameObject storyGo = Make("Story_" + s);
            stories[s] = storyGo.AddComponent<Story>();
            // Two tasks per story, at x = s*100 and s*100 + 20. For story 2 they start at 200 and
            // 220, so the first task's TaskEnd at 220 stands where the second task's player
            // spawns.
            stories[s].tasks = new[] { MakeTask(storyGo.transform, s * 100), MakeTask(storyGo.transform, s * 100 + 20) };
            storyGo.SetActive(true);
        }

        GameObject levelGo = Make("LevelMg");
        levelGo.AddComponent<LevelMg>().stories = stories;
        levelGo.SetActive(true);
    }

    // a task along the ground from x: spawn markers for player and fleer, its TaskEnd trigger 20 units on
    static Task MakeTask(Transform story, float x)
    {
        GameObject taskGo = Make("Task_" + x, story);
        Task task = taskGo.AddComponent<Task>();
        task.vehicType = VehicType.Roller;
        task.fleerMoveMode = FleerMoveMode.Flee;
        task.fleerTheme = FleerTheme.Dog;
        // Both spawns stand 0.5 above the ground, with the fleer 10 units ahead of the player.
        task.playerSpawn = Make("playerSpawn", taskGo.transform, x, 0.5f).AddComponent<PosMarker>();
        task.fleerSpawn = Make("fleerSpawn", taskGo.transform, x + 10, 0.5f).AddComponent<PosMarker>();
        GameObject end = Make("TaskEnd", taskGo.transform, x + 20, 0);
        BoxCollider2D box = end.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        // Offset 3 and height 6 make the trigger span y = 0 to 6 at x + 20.
        box.offset = new Vector2(0, 3);
        box.size = new Vector2(1, 6);
        end.AddComponent<TaskTrig>().commandType = TaskTrig.CommandType.TaskEnd;
        foreach (Transform child in new[] { task.playerSpawn.transform, task.fleerSpawn.transform, end.transform })
        {
            child.gameObject.SetActive(true);
        }
        taskGo.SetActive(true);
        return task;
    }

    static void AddSoundMg()
    {
        GameObject go = Make("SoundMg");
        SoundMg sm = go.AddComponent<SoundMg>();
        sm.rollChan = Make("rollChan", go.transform).AddComponent<AudioSource>();
        sm.bgChan = Make("bgChan", go.transform).AddComponent<AudioSource>();
        // Four fx channels plus separate roll and background channels, the same six that Program's
        // Status reads.
        sm.fxChans = Enumerable.Range(0, 4).Select(i => Make("fxChan_" + i, go.transform).AddComponent<AudioSource>()).ToArray();
        foreach (AudioSource chan in sm.fxChans.Concat(new[] { sm.rollChan, sm.bgChan }))
        {
            chan.gameObject.SetActive(true);
        }
        // One sound for each SoundId except None, nine in all, each a 1-second clip named after
        // its value.
        sm.sounds = Enum.GetValues(typeof(SoundId)).Cast<SoundId>().Where(id => id != SoundId.None)
            .Select(id => new SoundMg.Sound { soundId = id, clip = new AudioClip(id.ToString(), 1) }).ToArray();
        go.SetActive(true);
    }
}
