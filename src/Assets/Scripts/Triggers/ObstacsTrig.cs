/*
 * Trigger that controls an obstacle spawner after delay once the player's ground collider enters.
 * It runs one of four exclusive modes: stop, reset and unregister the spawner; only stop spawning;
 * move its spawn position; or register it with the level and restart spawning. Reset and PauseAll
 * pass straight to the spawner.
 */
using UnityEngine;
using SVGImporter;

public class ObstacsTrig : Trig
{
    public ObstacsSpawner obstacsSpawner;
    public float delay;
    
    [Space(20)] public bool useAsStopper;
    public bool useAsSpawnStopper;
    
    public bool useSetSpawnPos;
    public Transform newSpawnPos;
    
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
        }
    }
    
    private void TriggerAction ()
    {
        gameObject.SetActive(false);
        // Flags are checked in this order and only the first one set applies. With none set, the
        // spawner is registered and restarted.
        if (useAsStopper)
        {
            obstacsSpawner.StopAndReset();
            LevelMg.inst.RegisterSpawner(null);
        }
        else if (useAsSpawnStopper)
        {
            obstacsSpawner.StopSpawning();
        }
        else if (useSetSpawnPos)
        {
            obstacsSpawner.ReplaceSpawnPos(newSpawnPos.position);
        }
        else
        {
            LevelMg.inst.RegisterSpawner(obstacsSpawner);
            obstacsSpawner.RestartSpawning();
        }
    }

    public void PauseAll ()
    {
        obstacsSpawner.PauseAll();
    }
    
    public override void Reset ()
    {
        obstacsSpawner.StopAndReset();
    }
}
