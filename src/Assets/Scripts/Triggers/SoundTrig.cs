/*
 * Trigger that runs one sound manager command after delay when the player's top or ground collider
 * enters, as chosen by checkTop and checkGround. Unless hinderConsume is set, the first run marks
 * the trigger consumed and deactivates the object. Reset clears the consumed flag.
 */
using UnityEngine;
using SVGImporter;

public class SoundTrig : Trig
{
    public CommandType commandType = CommandType.PlayFxSound;

    public bool checkGround = true;
    public bool checkTop;
    public bool checkFleer;
    /// <summary>
    /// Set by the first run. Later delayed calls return early, so a second enter before the first
    /// delay ends still issues the command only once.
    /// </summary>
    [HideInInspector] public bool isConsumed;
    public bool hinderConsume;
    [HideInInspector]
    public enum CommandType
    {
        StartBgSound,
        StopBgSound,
        PlayFxSound,
        StartRollLoop,
        StopRollLoop,
        SetListenBadGuy
    };
    
    [Space(10)] public float delay;
    
    [Space(10)] public float volumeFact = 0.8f;
    public SoundId soundId;
    public float panFact;
    
    [Space(10)] public bool listenBadGuy;

    
    private void Start ()
    {
        if (GetComponent<SVGRenderer>() != null)
        {
            GetComponent<SVGRenderer>().enabled = GameMg.inst.debug_ShowTrigs;
        }
        isConsumed = false;
    }
    
    public override void OnTriggerEnter2D (Collider2D triggeringColl)
    {
        // Both checks can match on the same trigger and schedule two calls. isConsumed lets only
        // the first one take effect.
        if (checkTop == true)
        {
            if (triggeringColl.name == "TopCollider")
            {
                Invoke("TriggerAction", delay);
            }
        }
        if (checkGround == true)
        {
            if (triggeringColl.name == "GroundCollider")
            {
                Invoke("TriggerAction", delay);
            }
        }
    }
    
    private void TriggerAction ()
    {
        if (isConsumed)
        {
            return;
        }
        
        switch (commandType)
        {
            case CommandType.PlayFxSound:
            {
                SoundMg.inst.PlayFxSound(soundId, volumeFact, panFact);
                break;
            }
            case CommandType.StartBgSound:
            {
                SoundMg.inst.StartBgSound(soundId, volumeFact);
                break;
            }
            case CommandType.StopBgSound:
            {
                SoundMg.inst.StopBgSound();
                break;
            }
            case CommandType.StartRollLoop:
            {
                SoundMg.inst.StartRollLoop(soundId);
                break;
            }
            case CommandType.StopRollLoop:
            {
                SoundMg.inst.StopRollLoop();
                break;
            }
            // Copies listenBadGuy to the manager. soundId is not used by this command.
            case CommandType.SetListenBadGuy:
            {
                SoundMg.inst.listenBadGuy = listenBadGuy;
                break;
            }
            default:
            {
                break;
            }
        }
        
        // With hinderConsume the trigger stays active and repeats its command on every matching
        // enter.
        if (!hinderConsume)
        {
            isConsumed = true;
            gameObject.SetActive(false);
        }
    }
    
    public override void Reset ()
    {
        isConsumed = false;
    }
}
