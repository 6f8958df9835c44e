/*
 * Launches the player on landing. OnGroundEnter stops the player and schedules DoBoost after
 * delay, and blockGround ignores repeat landings for 0.5 seconds. With do2Jumps, landings
 * alternate between a vertical hop at three quarters of boostY and the full boost with animStr.
 */
using UnityEngine;

public class TrampoTerr : Terr
{
    public float boostX = 5f;
    public float boostY = 29f;
    public string animStr = "Roller_backsalto";
    public float delay = 0.3f;
    public SoundId jumpSound;
    private bool blockGround;
    
    public bool do2Jumps;
	/// <summary>
	/// In two-jump mode, 0 means the next boost is the small hop and 1 means the full one.
	/// </summary>
	private int jumpCount;
	
    
    public override void OnGroundEnter (PlatformCtrl controller)
    {
        if (blockGround)
        {
            return;
        }
        LevelMg.inst.player.StopComplete();
        Invoke("DoBoost", delay);
        blockGround = true;
        Invoke("DeblockGround", 0.5f);
    }
	
	public void DeblockGround ()
	{
	    blockGround = false;
	}
    
    private void DoBoost ()
    {
		if (do2Jumps)
		{
			if (jumpCount == 0)
			{
				LevelMg.inst.player.Boost(0f, boostY * 0.75f, "default");
				jumpCount ++;
			}
			else if (jumpCount == 1)
			{
				jumpCount  = 0;
                // The jump sound plays only for the two salto animation names.
                if (animStr == "Roller_backsalto" || animStr == "Roller_salto")
                {
                    SoundMg.inst.PlayFxSound(jumpSound, 0.8f, 0f);
                }
				LevelMg.inst.player.Boost(boostX, boostY, animStr);
			}
		}
		else 
		{
			LevelMg.inst.player.Boost(boostX, boostY, animStr);
            if (animStr == "Roller_backsalto" || animStr == "Roller_salto")
            {
                SoundMg.inst.PlayFxSound(jumpSound, 0.8f, 0f);
            }
		}
    }
    
    public override void OnGroundExit (PlatformCtrl controller)
    {
    }
}
