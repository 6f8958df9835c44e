/*
 * Trigger that schedules TriggerAction after delay when the player's ground collider enters, and
 * deactivates itself at once. TriggerAction can reparent the bad guy with a direction, and can
 * play firstAnim followed by followingAnim, looping when doLoopAnim is set.
 */
using UnityEngine;
using SVGImporter;

public class BadguyTrig : Trig
{
    public float delay;
    
    public bool useSetParent;
    public Transform parent;
    
    [Space(10)] public bool usePlayAnim;
    public FleerAnim firstAnim;
    public FleerAnim followingAnim;
    public float dir = 1f;
    public bool doLoopAnim = true;
    
    private void Start ()
    {
        if (GetComponent<SVGRenderer>() != null)
        {
            GetComponent<SVGRenderer>().enabled = GameMg.inst.debug_ShowTrigs;
        }
    }
    
    public override void OnTriggerEnter2D (Collider2D triggeringColl)
    {
        if (triggeringColl.name == "GroundCollider")
        {
            Invoke("TriggerAction", delay);
            gameObject.SetActive(false);
        }
    }
    
    public void TriggerAction ()
    {
        // The two options are independent, so both run when both flags are set.
        if (useSetParent)
        {
            LevelMg.inst.badguy.SetParent(parent, dir);
        }
        
        if (usePlayAnim)
        {
            LevelMg.inst.badguy.PlayAnim(firstAnim, doLoopAnim, followingAnim);
        }
    }
}
