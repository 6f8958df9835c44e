/*
 * One section of the game that Story drives. Init collects the child Trig and Terr components and
 * hides the triggers and parallax layers. Restart sets up the camera, ambient sound and badguy,
 * and when asked also the player and fleer, then reactivates and resets triggers, terrain and
 * parallax. Stop and PauseAnims turn the triggers off again. Init must run first, since the other
 * methods loop over the arrays it fills.
 */
using System;
using UnityEngine;

public class Task : MonoBehaviour
{
    public PosMarker playerSpawn;

    public VehicType vehicType;
    public SoundId ambientSound;

    [Space(20)]
    public FleerMoveMode fleerMoveMode;
    public PosMarker fleerSpawn;


    public FleerAnim fleerAnim;
    


    [Space(20)]
    public Transform badguyParent;

    public FleerAnim badguyAnim;


    

    [Space(20)] 
    public ParallaxEl[] parallaxCons;

    Story storyIbelongTo;
    int storyId;
    Trig[] trigItems;
    Terr[] terrItems;
    public float volume = 1;


    [Space (20)]
    public float cameraSize = 7f;
    /// <summary>
    /// Bounds the screen-space position handed to CameraMg.SetVehicScreenPos on restart.
    /// </summary>
    [Range(-0.7f, 0.7f)]
    public float vehicScreenPosX = -0.7f;
    [Range(-0.75f, 0.75f)]       
    public float vehicScreenPosY = -0.65f;
    public float vehicDisplayDir = 1;
    public float fleerDir        = 1;
    public float fleeDist        = 16f;

    public FleerTheme fleerTheme = FleerTheme.Dog;

    public float badguyDir = 1;

    // workaround to fight the pickyness of monobehaviour object
    public void Init(Story s)
    {
        // GetComponentsInChildren without includeInactive skips inactive objects, so triggers
        // already disabled at Init are never collected.
        trigItems = gameObject.GetComponentsInChildren<Trig>();
        terrItems = gameObject.GetComponentsInChildren<Terr>();
        foreach (Trig trig in trigItems)
        {
            trig.gameObject.SetActive(false);
        }
        foreach (ParallaxEl parallax in parallaxCons)
        {
            parallax.gameObject.SetActive(false);
        }
        

        
    }

    public void Restart(bool DoCareForPlayerNFleer)
    {
        // Passed as the time argument of both camera calls.
        float startTime = 1f;
        CameraMg camMg = Camera.main.GetComponent<CameraMg>();
        camMg.SetCamSize(cameraSize, startTime);
        camMg.SetVehicScreenPos(vehicScreenPosX, vehicScreenPosY, startTime);
        camMg.StartFreeMoveReset();
        
        Camera.main.backgroundColor = GameMg.inst.defaultBgColor;
        // SoundId.None stops the background at once with no fade; any other id fades it in at
        // volume.
        if (ambientSound == SoundId.None)
        {
            SoundMg.inst.BgSoundStopCompletely();
        }
        else
        {
            SoundMg.inst.StartBgSound(ambientSound, volume);
        }
        SoundMg.inst.StopRollLoop();

        Badguy badguy = LevelMg.inst.badguy;
        // The badguy is reparented only when a parent is set, but its animation is restarted every
        // time.
        if (badguyParent != null)
        {
            badguy.SetParent(badguyParent, badguyDir);
        }

        badguy.PlayAnim(badguyAnim, true, FleerAnim.None);
        
        // When false, the player and fleer keep their current state, and only the camera, sound,
        // badguy and level items are reset.
        if (DoCareForPlayerNFleer)
        {
            
            Vehicle vehicle = LevelMg.inst.player;
            vehicle.Unfreeze();
            vehicle.Respawn(playerSpawn.transform.position);
            vehicle.SetVehicType(vehicType);
            vehicle.StopFollowAnim();
            vehicle.SetDisplayDir(vehicDisplayDir);

            Fleer fleer = LevelMg.inst.fleer;
            fleer.SetTheme(fleerTheme);
            fleer.SetMoveMode(fleerMoveMode);
            fleer.StopFollowAnim();
            // The fleer is placed by setting its transform directly, while the player goes through
            // Respawn.
            fleer.transform.position = fleerSpawn.transform.position;
            fleer.SetFleeDir(fleerDir);

            LevelMg.inst.fleer.PlayAnim(fleerAnim, true, FleerAnim.None, false);
            fleer.fleeDist = fleeDist;

            GuiMg.inst.SetPanel("blackcover");
            GuiMg.inst.StartFadeCover(0f);
        }
        
        // Triggers are reactivated before Reset, so Reset runs on an active object.
        foreach (Trig trigItem in trigItems)
        {
            trigItem.gameObject.SetActive(true);
            trigItem.Reset();
        }
        foreach (Terr terrItem in terrItems)
        {            
            terrItem.Reset();
        }
        foreach (ParallaxEl parallax in parallaxCons)
        {
            parallax.gameObject.SetActive(true);
            parallax.Restart();
        }
    }

    void RestartCamDelayedAtTaskBegin()
    {
    }

    void StartDelayed()
    {
    }

    public void Stop()
    {
        // Deactivates the triggers and resets their animators, then stops each parallax layer.
        ClearTrigsAndStopAnims();
        foreach (ParallaxEl parallax in parallaxCons)
        {
            parallax.Stop();
        }
       
    }

   


    private void ClearTrigsAndStopAnims()
    {
        foreach (Trig trigItem in trigItems)
        {
            trigItem.gameObject.SetActive(false);
            if (trigItem is AnimTrig)
            {
                AnimTrig animTrig = (AnimTrig) trigItem;
                Animator animator = animTrig.animator;
                if (animator != null)
                {
                    // Animator.Play by state name; the controller needs a state called nothing for
                    // this reset to take effect.
                    animator.Play("nothing");
                }
            }
        }

    }

    /// <summary>
    /// Freezes in place rather than resetting: AnimTrig animators get speed 0, ObstacsTrig
    /// obstacles are paused, and every trigger is deactivated.
    /// </summary>
    public void PauseAnims()
    {
        foreach (Trig trigItem in trigItems)
        {
            trigItem.gameObject.SetActive(false);
            if (trigItem is AnimTrig)
            {
                AnimTrig animTrig = (AnimTrig) trigItem;
                Animator animator = animTrig.animator;
                if (animator != null)
                {
                    animator.speed = 0;
                }
            }
            else if (trigItem is ObstacsTrig)
            {
                ObstacsTrig obsTrig = (ObstacsTrig) trigItem;
                obsTrig.PauseAll();
            }
        }
    }
}
