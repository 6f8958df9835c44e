/*
 * Steers the fleer character. The trigger fires after delay when the fleer's collider enters, or
 * the player's ground collider when usePlayerAsTriggerer is set. TriggerAction applies each
 * enabled option in order to LevelMg.inst.fleer: sound, theme, move mode with speed and direction,
 * jump boost, teleport, animation and flee distance. It then deactivates the trigger. A Pause mode
 * with pauseDur below 1000 is scheduled to switch back to Flee through EndPauseMode.
 */
using UnityEngine;
using SVGImporter;

public class FleerTrig : Trig
{
    public bool usePlayerAsTriggerer;
    
    public FleerTheme theme = FleerTheme.Dog;
    public float fleerDir = 1f;
    /// <summary>
    /// A value of 1000 or more means this trigger doesn't schedule an end to the pause.
    /// </summary>
    public float pauseDur = 1000f;
    public float moveSpeed = 20f;
    public bool doLoopAnim = true;
    public float fleeDist = 16f;
    public float delay;
    
    [Space(10)] public SoundId sound;
    /// <summary>
    /// The same pan value is used for the trigger sound and the jump sound.
    /// </summary>
    public float panFact;
    public float soundVol = 0.8f;
    
    [Space(10)] public bool usePlayAnim;
    public FleerAnim firstAnim;
    public FleerAnim followingAnim;
    public bool showNofret;

    public SoundId fleerJumpSound;

    [Space(10)] public bool useSetTheme;
    [Space(10)] public bool useSetMoveMode;
    public FleerMoveMode moveMode;
    
    [Space(10)] public bool useDoTeleport;
    public Transform teleportTarg;
    
    [Space(10)] public bool useJumpBoost;
    public Vector2 boost;
    
    [Space(10)] public bool useSetFleeDist;
    
    private void Start ()
    {
        if (GetComponent<SVGRenderer>() != null)
        {
            GetComponent<SVGRenderer>().enabled = GameMg.inst.debug_ShowTrigs;
        }
    }
    
    public override void OnTriggerEnter2D (Collider2D triggeringColl)
    {
        if (triggeringColl.name == "GroundCollider" && usePlayerAsTriggerer)
        {
            Invoke("TriggerAction", delay);
        }
        else if (triggeringColl.name == "FleerColl" && usePlayerAsTriggerer == false)
        {
            Invoke("TriggerAction", delay);
        }
    }
    
    public void TriggerAction ()
    {
        //sound
        if (sound != SoundId.None)
        {
            SoundMg.inst.PlayFxSound(sound, soundVol, panFact);
        }
        if (useSetTheme)
        {
            LevelMg.inst.fleer.SetTheme(theme);
        }
        if (useSetMoveMode)
        {
            LevelMg.inst.fleer.SetMoveMode(moveMode);
            LevelMg.inst.fleer.moveSpeed = moveSpeed;
            LevelMg.inst.fleer.SetFleeDir(fleerDir);
            // Example: pauseDur 3 with Pause mode schedules EndPauseMode 3 seconds later, which
            // sets Flee.
            if (pauseDur < 1000f && moveMode == FleerMoveMode.Pause)
            {
                Invoke("EndPauseMode", pauseDur);
            }
            // Any mode other than FollowAnim stops a running follow animation.
            if (moveMode != FleerMoveMode.FollowAnim)
            {
                LevelMg.inst.fleer.StopFollowAnim();
            }
        }
        if (useJumpBoost)
        {
            LevelMg.inst.fleer.Boost(boost.x, boost.y, "none");
            SoundMg.inst.PlayFxSound(fleerJumpSound, 1f, panFact);
        }
        if (useDoTeleport)
        {
            LevelMg.inst.fleer.Teleport(teleportTarg);
            // The direction is set again after the teleport, which also happens without
            // useSetMoveMode.
            LevelMg.inst.fleer.SetFleeDir(fleerDir);
        }
        if (usePlayAnim)
        {
            LevelMg.inst.fleer.PlayAnim(firstAnim, doLoopAnim, followingAnim, showNofret);
        }
        if (useSetFleeDist)
        {
            LevelMg.inst.fleer.fleeDist = fleeDist;
        }
        
        gameObject.SetActive(false);
    }

    private void EndPauseMode ()
    {
        LevelMg.inst.fleer.SetMoveMode(FleerMoveMode.Flee);
    }
}
