// The start: does the engine's part on the stand-ins. It builds the scenes (Scenes), runs the frame
// loop and turns typed commands into keys and clicks, printing a status line after each command.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Drives the game from the console. Every state change happens inside Engine.Step frames, and each
/// accepted command prints the status line built by Status.
/// </summary>
public static class Program
{
    const string Help = "commands: left, right, up, down, wait S, story N, screen N, next, menu";

    public static void Main()
    {
        Scenes.Start();
        // The first Step ends by loading the Selector scene that Scenes.Start requested. The
        // second is the first frame in which the scripts built for it can get Start and Update.
        Engine.Step();
        Engine.Step();
        Console.WriteLine(Status());
        string line;
        // Reading stops at end of input, when ReadLine gives null, and blank lines print nothing.
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            // A command that Command rejects prints the help text in place of the status line.
            Console.WriteLine(Command(line.Trim().Split(' ')) ? Status() : Help);
        }
    }

    /// <summary>
    /// The second word is parsed both as an int and as an invariant-culture float, so "wait 1.5"
    /// works under any system culture. "story 1.5" fails the int parse, matches no case and returns
    /// false.
    /// </summary>
    static bool Command(string[] words)
    {
        int n = 0;
        float seconds = 0;
        bool hasNumber = words.Length > 1 && int.TryParse(words[1], out n);
        bool hasSeconds = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
        KeyCode[] keys = { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow };
        int key = Array.IndexOf(new[] { "left", "right", "up", "down" }, words[0]);
        if (key >= 0)
        {
            // PressKey only queues the key, and this Step moves it into that one frame's keys, so
            // InputMg sees GetKeyDown true exactly once.
            Engine.PressKey(keys[key]);
            Engine.Step();
            return true;
        }
        if (words[0] == "wait" && hasSeconds)
        {
            // Run rounds seconds over the 0.02 s frame: "wait 1" runs 50 frames, while "wait
            // 0.005" or a negative value runs none.
            Engine.Run(seconds);
            return true;
        }
        // Every command below goes through the GUI manager, so without one they are all rejected.
        if (GuiMg.inst == null)
        {
            return false;
        }
        if (words[0] == "story" && hasNumber)
        {
            StorySelector sel = UnityEngine.Object.FindObjectsOfType<StorySelector>().FirstOrDefault(s => s.id == n);
            if (sel == null)
            {
                Console.WriteLine("no story selector " + n + " here");
                return true;
            }
            // The selector's SVGImage raycastTarget serves as its unlocked flag. A missing or
            // locked story still returns true, so the status line follows the message.
            if (!sel.GetComponent<SVGImporter.SVGImage>().raycastTarget)
            {
                Console.WriteLine("story " + n + " is locked");
                return true;
            }
            GuiMg.inst.OnStorySelectorClick(sel);
            return true;
        }
        // Accepted only while an object named screen_0 exists, which Scenes creates in the
        // Selector scene alone.
        if (words[0] == "screen" && hasNumber && GameObject.Find("screen_0") != null)
        {
            GuiMg.inst.OnScreenSelectorClick(n);
            Engine.Step();
            return true;
        }
        if (words[0] == "next" && LevelMg.inst != null)
        {
            GuiMg.inst.OnNextStoryButtClick();
            Engine.Step();
            return true;
        }
        if (words[0] == "menu" && LevelMg.inst != null)
        {
            GuiMg.inst.LoadMenuScene();
            Engine.Step();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Always gives time and scene name, adds story and task while a GameMg exists, and adds
    /// player, fleer, camera, covers and sounds only in a level.
    /// </summary>
    public static string Status()
    {
        string s = "t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " scene=" + SceneManager.GetActiveScene().name;
        if (GameMg.inst != null)
        {
            s += " story=" + GameMg.inst.storyId + " task=" + GameMg.inst.taskId;
        }
        if (LevelMg.inst == null)
        {
            return s;
        }
        Vehicle player = LevelMg.inst.player;
        // No skeleton or an empty track 0 prints as "-".
        Spine.TrackEntry playerAnim = player.anim == null ? null : player.anim.GetCurrent(0);
        Spine.TrackEntry fleerAnim = LevelMg.inst.fleer.anim == null ? null : LevelMg.inst.fleer.anim.GetCurrent(0);
        Camera cam = Camera.main;
        s += " player=" + player.transform.position + " " + player.vehicType + " anim=" + (playerAnim == null ? "-" : playerAnim.Animation);
        s += " fleer=" + LevelMg.inst.fleer.transform.position + " anim=" + (fleerAnim == null ? "-" : fleerAnim.Animation);
        s += " cam=" + cam.transform.position + " size=" + cam.orthographicSize.ToString("0.00", CultureInfo.InvariantCulture);
        s += " cover=" + Alpha("blackcover") + " blind=" + Alpha("blindcover");
        if (SoundMg.inst != null)
        {
            // The four fx channels plus the roll and background channels that Scenes gives the
            // sound manager; only those still playing are named.
            AudioSource[] chans = SoundMg.inst.fxChans.Concat(new[] { SoundMg.inst.rollChan, SoundMg.inst.bgChan }).ToArray();
            s += " sounds=" + string.Join(",", chans.Where(c => c.isPlaying).Select(c => c.clip.name));
        }
        return s;
    }

    /// <summary>
    /// Gives the panel's CanvasGroup alpha to two decimals, or "-" when no object of that name is
    /// found.
    /// </summary>
    static string Alpha(string panel)
    {
        GameObject go = GameObject.Find(panel);
        return go == null ? "-" : go.GetComponent<CanvasGroup>().alpha.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
