/*
 * Trigger zone that calls TriggerAction after delay when the player's ground collider enters, or
 * the fleer's collider when useFleerAsTriggerer is set. TriggerAction can play a sound, stop the
 * animator or only set its speed, and start the player or fleer following followAnimTarg. It then
 * deactivates this object, and otherwise plays clip on layerNum. Reset re-enables the animator and
 * plays its "nothing" state.
 */
using UnityEngine;
using SVGImporter;

public class AnimTrig : Trig
{
    public Animator animator;
    public AnimationClip clip;
    public float speed = 1f;
    public float tweenDur = 1f;
    public SoundId sound;
    [HideInInspector] public int layerNum;

    [Space(10)] private int curClipId;
    public float delay;
    
    [Space(10)] public bool useSetSpeedOnly;

    [Space(10)] public GameObject followAnimTarg;
    
    [Space(10)] public bool useFleerAsTriggerer;
    public bool useAsAnimStopper;
    
    
    private void Awake ()
    {
        if (animator == null)
        {
            // Without an assigned animator, the trigger is moved to the world origin.
            transform.position = Vector3.zero;
        }
    }
    
    private void Start ()
    {
        // The trigger's graphic is visible only when the game's debug flag for triggers is on.
        if (GetComponent<SVGRenderer>() != null)
        {
            GetComponent<SVGRenderer>().enabled = GameMg.inst.debug_ShowTrigs;
        }
    }
    
    public override void OnTriggerEnter2D (Collider2D triggeringColl)
    {
        // The collider name selects who may fire this trigger. Each matching enter schedules its
        // own delayed call.
        if (triggeringColl.name == "GroundCollider" && useFleerAsTriggerer == false)
        {
            Invoke("TriggerAction", delay);
        }
        else if (triggeringColl.name == "FleerColl" && useFleerAsTriggerer == true)
        {
            Invoke("TriggerAction", delay);
        }
    }
    
    public void TriggerAction ()
    {
        if (sound != SoundId.None)
        {
            SoundMg.inst.PlayFxSound(sound, 1f, 0f);
        }
        
        if (useAsAnimStopper)
        {
            animator.enabled = false;
        }
        
        if (useSetSpeedOnly)
        {
            animator.speed = speed;
        }
        
        //do follow
        if (followAnimTarg != null)
        {
            if (useFleerAsTriggerer == true)
            {
                LevelMg.inst.fleer.StartFollowAnim(followAnimTarg, tweenDur);
            }
            else
            {
                LevelMg.inst.player.StartFollowAnim(followAnimTarg, tweenDur);
            }
        }
        gameObject.SetActive(false);
        
        // Speed-only and stopper modes end here, so clip is never played in those modes.
        if (useSetSpeedOnly || useAsAnimStopper)
        {
            return;
        }
        // Only the clip's name is used: the animator plays the state of that name on layerNum.
        animator.Play(clip.name, layerNum);
        animator.speed = speed;
    }
    
    public override void Reset ()
    {
        if (animator != null)
        {
            animator.enabled = true;
            animator.Play("nothing", 0);
            curClipId = 0;
        }
    }
}
