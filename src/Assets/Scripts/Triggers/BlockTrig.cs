/*
 * Trigger that holds a damping factor and a block sound. Its enter handler takes no action, and
 * Start only sets debug visibility.
 */
using UnityEngine;
using SVGImporter;

public class BlockTrig : Trig
{
    [Header(".5 default , 1 no , .1 strong")] public float dampFact = 0.5f;
    
    public SoundId blockSound = SoundId.fx_billiardTap;
    
    private void Start ()
    {
        if (GetComponent<SVGRenderer>() != null)
        {
            GetComponent<SVGRenderer>().enabled = GameMg.inst.debug_ShowTrigs;
        }
    }
    
    public override void OnTriggerEnter2D (Collider2D triggeringColl)
    {
       
    }
}
