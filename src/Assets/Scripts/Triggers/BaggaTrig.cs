/*
 * Trigger hit by the player's top collider that plays an animator clip after delay. In three-hit
 * mode each hit plays clipStr followed by the hit number 0, 1 or 2, and the trigger deactivates
 * after the third. Otherwise it plays clipStr once at speed 1 and deactivates. Reset rewinds the
 * animator and the hit count.
 */
using UnityEngine;
using SVGImporter;

public class BaggaTrig : Trig
{
    public Animator animator;
    public string clipStr;
    public float speed = 1f;
    [HideInInspector] public int layerNum;
    
    [Space(10)] public bool Use3HitMode;
    private int hitCount;
    
    private int curClipId;
    public float delay;
    
    
    private void Start ()
    {
        if (GetComponent<SVGRenderer>() != null)
        {
            GetComponent<SVGRenderer>().enabled = GameMg.inst.debug_ShowTrigs;
        }
    }
    
    public override void OnTriggerEnter2D (Collider2D triggeringColl)
    {
        if (triggeringColl.name == "TopCollider")
        {
            Invoke("TriggerAction", delay);
        }
    }
    
    public void TriggerAction ()
    {
        if (Use3HitMode)
        {
            // Example: with clipStr "hit", the three hits play "hit0", "hit1" and "hit2".
            string clipNameStr = clipStr + hitCount;
            animator.Play(clipNameStr, layerNum);
            animator.speed = speed;
            hitCount ++;
            if (hitCount > 2)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            animator.Play(clipStr, layerNum);
            animator.speed = 1f;
            gameObject.SetActive(false);
        }
    }
    
    public override void Reset ()
    {
        animator.enabled = true;
        animator.Play("nothing", 0);
        curClipId = 0;
        hitCount = 0;
    }
}
