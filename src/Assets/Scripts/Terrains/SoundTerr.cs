/*
 * Forwards ground enter and exit to the sound manager, handing it this terrain so its hit, quit
 * and roll sound ids are available.
 */
using UnityEngine;

public class SoundTerr : Terr
{
    public SoundId hitSoundId;
    public SoundId quitSoundId;
    public SoundId rollSoundId;
    
    public override void OnGroundEnter (PlatformCtrl controller)
    {
        SoundMg.inst.OnSoundTerrainEnter(this);
    }
    
    public override void OnGroundExit (PlatformCtrl controller)
    {
        SoundMg.inst.OnSoundTerrainExit();
    }
}
