// Shared set-up for the tests: the example's own scenes on a cleared engine, keys and clicks as the
// example gives them, and objects added to a running level before they wake.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class World
{
    // a fresh start in the menu; debug is set on GameMg after it wakes, before it starts
    public static void Menu(bool keepProgress = false, Action<GameMg> debug = null)
    {
        Engine.Clear();
        if (!keepProgress)
        {
            // Removing the saved prefs file keeps progress from an earlier test out of this one.
            // File.Delete does not throw when the file is missing.
            File.Delete("PlayerPrefs.txt");
        }
        Scenes.Start();
        Engine.Step();
        debug?.Invoke(GameMg.inst);
        Engine.Step();
    }

    // story n clicked in the menu, its level loaded and the player landed at the first task's spawn
    public static void Level(int story = 1, Action<GameMg> debug = null)
    {
        Menu(false, debug);
        GuiMg.inst.OnStorySelectorClick(Selector(story));
        Engine.Run(0.5f);
    }

    public static StorySelector Selector(int id) { return UnityEngine.Object.FindObjectsOfType<StorySelector>().First(s => s.id == id); }
    public static Vehicle Player { get { return LevelMg.inst.player; } }
    public static Fleer Fleer { get { return LevelMg.inst.fleer; } }
    public static Task CurTask { get { return LevelMg.inst.stories[GameMg.inst.GetLocalStoryId()].tasks[GameMg.inst.taskId]; } }
    public static Vector3 PlayerPos { get { return Player.transform.position; } }

    public static void Press(KeyCode key, int times = 1)
    {
        // Each press gets its own frame. A times of zero or less presses nothing.
        for (int i = 0; i < times; i++)
        {
            Engine.PressKey(key);
            Engine.Step();
        }
    }

    public static string Anim(Spine.AnimationState state, int track = 0)
    {
        Spine.TrackEntry entry = state.GetCurrent(track);
        // Null when nothing plays on that track.
        return entry == null ? null : entry.Animation;
    }

    public static string[] Playing()
    {
        SoundMg sm = SoundMg.inst;
        return sm.fxChans.Concat(new[] { sm.rollChan, sm.bgChan }).Where(c => c.isPlaying).Select(c => c.clip.name).ToArray();
    }

    // an object with T at pos (under parent), set before it wakes
    public static T Add<T>(string name, float x, float y, Action<T> set = null, Transform parent = null) where T : Component, new()
    {
        GameObject go = Scenes.Make(name, parent, x, y);
        T c = go.AddComponent<T>();
        // set runs before the object is activated, so the component's waking code already sees its
        // values.
        set?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    // a trigger box of the current task with script T, at pos
    public static T Trig<T>(float x, float y, Action<T> set = null, Transform parent = null) where T : Component, new()
    {
        // With no parent given, the box goes under the current task, so a level must be loaded.
        return Add<T>(typeof(T).Name, x, y, t =>
        {
            BoxCollider2D box = t.gameObject.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(2, 2);
            // set runs after the collider exists, so it can still resize the box.
            set?.Invoke(t);
        }, parent ?? CurTask.transform);
    }

    // a ground box whose top is at (x, y), with terrain T
    public static T Ground<T>(float x, float y, float width, Action<T> set = null, int layer = Scenes.GroundLayer) where T : Component, new()
    {
        return Add<T>("ground_" + typeof(T).Name, x, y, t =>
        {
            t.gameObject.layer = layer;
            BoxCollider2D box = t.gameObject.AddComponent<BoxCollider2D>();
            // Shifting a 0.5-high box down by 0.25 puts its top edge at y. For y = 2 it spans 1.5
            // to 2.
            box.offset = new Vector2(0, -0.25f);
            box.size = new Vector2(width, 0.5f);
            set?.Invoke(t);
        });
    }

    // the player put at (x, y) to fall onto whatever is below
    public static void Drop(float x, float y, float seconds = 1)
    {
        Player.transform.position = new Vector3(x, y, 0);
        Engine.Run(seconds);
    }
}
