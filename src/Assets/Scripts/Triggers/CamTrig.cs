/*
 * Camera trigger that deactivates itself when the player's ground collider enters and applies each
 * enabled option to the main camera's CameraMg. The options are independent and run in this order:
 * observe an object, tween the camera size, tween the vehicle's screen position, tween the
 * background colour, and start a free move reset. inTweenDur sets the length of every tween called
 * here, and StartObserve receives the trigger itself rather than separate values.
 */
using UnityEngine;
using SVGImporter;

public class CamTrig : Trig
{
    private CameraMg cam;
    public float observeCamSize = 7f;
    public float inTweenDur = 1f;
    public float outTweenDur = 1f;
    
    public bool doFreeMoveReset;
    
    public SoundId sound;
    
    [Space(10)] public bool useObserve;
    public GameObject objToObserve;
    public Vector2 offset;
    public float observeDur;
    
    [Space(10)] public bool useSetCamSize;
    public float camSize = 7f;
    
    [Space(10)] public bool useSetBgColor;
    public Color bgColor;
    
    [Space(10)] public bool useSetVehicScrenPos;
    [Range(-0.7f, 0.7f)] public float vehicScreenPosX = -0.7f;
    [Range(-0.75f, 0.75f)] public float vehicScreenPosY = -0.75f;
    
    private void Start ()
    {
        // Camera.main must carry a CameraMg; it is looked up once at start.
        cam = Camera.main.GetComponent<CameraMg>();
        if (GetComponent<SVGRenderer>() != null)
        {
            GetComponent<SVGRenderer>().enabled = GameMg.inst.debug_ShowTrigs;
        }
    }
    
    public override void OnTriggerEnter2D (Collider2D triggeringColl)
    {
        if (triggeringColl.name == "GroundCollider")
        {
            gameObject.SetActive(false);
            TriggerAction();
        }
    }
    
    private void TriggerAction ()
    {
        if (useObserve)
        {
            cam.StartObserve(this);
            // The same sound plays for observe and for background colour, so enabling both plays
            // it twice.
            SoundMg.inst.PlayFxSound(sound, 1f, 0f);
        }
        
        if (useSetCamSize)
        {
            cam.SetCamSize(camSize, inTweenDur);
        }
        
        if (useSetVehicScrenPos)
        {
            cam.SetVehicScreenPos(vehicScreenPosX, vehicScreenPosY, inTweenDur);
        }
        
        if (useSetBgColor)
        {
            cam.SetBgColor(bgColor, inTweenDur);
            SoundMg.inst.PlayFxSound(sound, 1f, 0f);
        }
        
        if (doFreeMoveReset)
        {
            cam.StartFreeMoveReset();
        }
    }
}
