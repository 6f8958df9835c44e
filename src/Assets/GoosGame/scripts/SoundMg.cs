/*
 * Single audio manager kept across scene loads, reached through the static inst field. Start
 * builds soundDict from the serialized sounds array, and every play call looks its clip up there.
 * One-shot effects take the first idle fxChans entry, the rolling sound loops on rollChan with its
 * volume following player speed each Update, and background ambience on bgChan fades with
 * LeanTween. While on a SoundTerr, its hit and quit ids replace the ones callers pass, and its
 * roll sound starts the roll loop.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SoundMg : MonoBehaviour
{
    [System.Serializable]   
    public struct Sound
    {
        public SoundId soundId;
        public AudioClip clip;
    }
    [HideInInspector] public bool listenBadGuy;
    public AudioSource rollChan;
    public AudioSource bgChan;
    public AudioSource[] fxChans;
    /// <summary>
    /// Set in Start; PlayFxSound scans only this many channels.
    /// </summary>
    int numFxChans;
 

	bool      doRollLoop = false;
	bool      doBgSoundLoop = false;

    Transform sourceObjTrans;
	Transform playerTrans;

    
    public static SoundMg inst = null;
    public Sound[] sounds;
    public Dictionary<SoundId, AudioClip> soundDict;

    /// <summary>
    /// SoundId.None means no override, so the caller's id is played.
    /// </summary>
    SoundId hitSoundOverwrite;
    SoundId quitSoundOverwrite;
    SoundId rollSoundOverwrite;

	Transform bgSoundTrans;

    float volumeFact;
    float innerRad = 10f;
    /// <summary>
    /// Used as the vertical cutoff in PlayDistCheckFxSound.
    /// </summary>
    float outerRad = 12f;

    void Awake()
    {
        if (inst == null)
        {
            // The first instance becomes inst; a later one destroys its own GameObject.
            inst = this;
        }
        else if (inst != this)
        {
            Destroy(gameObject);
        }
        
        DontDestroyOnLoad(gameObject);
    }

   // Use this for initialization
	void Start ()
    {
        int numSounds = sounds.Length;
        soundDict = new Dictionary<SoundId, AudioClip>();
        for (int i = 0; i < numSounds; i++)
        {
            // Dictionary.Add throws on a duplicate soundId, so each id may appear once in sounds.
            soundDict.Add(sounds[i].soundId, sounds[i].clip);
        }

        // Requires LevelMg.inst.player to exist when Start runs.
        playerTrans = LevelMg.inst.player.gameObject.transform;
        numFxChans = fxChans.Length;
        
     }
	
	// Update is called once per frame
	void Update () {
	    if (doRollLoop)
        {
            RollLoop();
        }

	}

    public void OnSoundTerrainEnter(SoundTerr terr)
    {
        // Hit and quit overrides are always replaced, and a None id restores the caller's default;
        // the roll sound is only changed when the terrain sets one.
        hitSoundOverwrite = terr.hitSoundId;
        quitSoundOverwrite = terr.quitSoundId;

        if (terr.rollSoundId != SoundId.None)
        {
            rollSoundOverwrite = terr.rollSoundId;
            StartRollLoop(rollSoundOverwrite);
        }
        
    }

    public void OnSoundTerrainExit()
    {
        hitSoundOverwrite = SoundId.None;
        quitSoundOverwrite = SoundId.None;
        StopRollLoop();
    }

    

    public void StartRollLoop(SoundId sound)
    {
        // Set even when no clip is found, so RollLoop keeps driving rollChan volume.
        doRollLoop = true;

        AudioClip clip = null;

        if (soundDict.TryGetValue(sound, out clip))
        {

            rollChan.clip = clip;
            rollChan.loop = true;
            rollChan.Play();

        }
        else
        {
            print("Tam: SoundMg: StartLoop: no sound found with key name: " + rollSoundOverwrite);
        }


    }
    void RollLoop()
    {
        // Volume is speed over 12, capped at 1. Example: speed 6 gives 0.5; speed 18 gives 1.
        Vehicle vehicle = LevelMg.inst.player;
        float maxSpeed = 12f;
        float vol = vehicle.velTotal.magnitude/maxSpeed;
        vol = Mathf.Min(1f, vol);
        rollChan.volume = vol;

    }

    public void StopRollLoop()
    {	
        rollChan.Stop();
        doRollLoop = false;       
    }

    public void PlayQuitSound(SoundId soundId, float vol)
    {
        if (quitSoundOverwrite == SoundId.None)
        {
            PlayFxSound(soundId, vol, 0);
        }
        else
        {
            PlayFxSound(quitSoundOverwrite, vol, 0);
        }
    }
    public void PlayHitSound(SoundId soundId, float vol)
    {
        if (hitSoundOverwrite == SoundId.None)
        {
            PlayFxSound(soundId, vol, 0);
            
        }
        else
        {
            PlayFxSound(hitSoundOverwrite, vol, 0);
        }
    }

    /// <summary>
    /// Silent when the source is null, more than maxXDist away horizontally, or more than outerRad
    /// away vertically. Example: maxXDist 10 and source 4 left of the player gives vol 0.6 and pan
    /// -0.3.
    /// </summary>
    public void PlayDistCheckFxSound(SoundId soundId, float maxVol, Transform srcTrans, float maxXDist)
    {
        Vector3 playerPos = LevelMg.inst.player.gameObject.transform.position;
        if (srcTrans == null)
        {
            return;
        }
        float xdif        =  srcTrans.position.x - playerPos.x;
        
        if (Mathf.Abs(xdif) > maxXDist)
        {
            return;
        }
        
        if (Mathf.Abs(srcTrans.position.y - playerPos.y) > outerRad)
        {
            return;
        }

        float vol = 1 - Mathf.Abs(xdif)/maxXDist;
        float stereoStrength = 0.75f;
        float stereoPan = xdif/maxXDist*stereoStrength;

        PlayFxSound(soundId, vol*maxVol, stereoPan);
    }

	public void PlayFxSound(SoundId soundId, float vol, float panStereo = 0) {
		// SoundId.None is a silent no-op, so callers can pass it to mean no sound.
		if (soundId == SoundId.None) {
			return;
		}
        AudioClip clip = null;
        

        if (soundDict.TryGetValue(soundId, out clip))
        {            
            AudioSource fxChan = null;
            
            // First idle channel wins; when every channel is busy the sound is dropped, not queued
            // or stolen.
            for (int i = 0; i < numFxChans; i++)
            {
                
                AudioSource chan = fxChans[i];
                if (!chan.isPlaying)
                {
                    fxChan = chan;
                    break;
                }                
            }
            
            if (fxChan != null)
            {
                fxChan.clip = clip;
                fxChan.loop = false;
                fxChan.panStereo = panStereo;
                // Random pitch from 0.97 to 1.03 so repeats sound less identical.
                fxChan.pitch = UnityEngine.Random.Range(0.97f, 1.03f);

                fxChan.volume = vol;
                fxChan.Play();
            }
            else
            {
                print("all " + numFxChans + "   chans are occupied");
            }
        }
        else
        {
            print("Tam: SoundMg.playFxSound: no sound found with key name: " + soundId);
        }
		

	}

    public void StartFxLoop(SoundId soundId, float vol)
    {
        AudioClip clip = null;
        if (soundDict.TryGetValue(soundId, out clip))
        {
            // Always takes channel 0 whatever it is playing; while it loops, PlayFxSound sees it
            // as busy.
            AudioSource fxChan = fxChans[0];
            fxChan.loop = true;
            fxChan.clip = clip;
            fxChan.volume = vol;
            fxChan.Play();           
        }
        
    }

    public void StopFxLoop()
    {
        // Stops channel 0 whatever it is playing at the time.
        AudioSource fxChan = fxChans[0];
        fxChan.loop = false;
        fxChan.Stop();  
    }

    public void PlayAccelSound(SoundId soundId, float vol)
    {
        // Suppressed while the roll loop runs.
        if (!doRollLoop)
        {
            PlayFxSound(soundId, vol, 0);
        }
    }

    public void StartBgSound(SoundId soundId, float volumeFact)
    {
        AudioClip clip = null;
        if (soundDict.TryGetValue(soundId, out clip))
        {
            // Cancels a pending BgSoundStopCompletely and any running fade from StopBgSound, so
            // the new sound isn't stopped or faded out. CancelInvoke clears all Invoke calls on
            // this component.
            CancelInvoke();
            LeanTween.cancel(gameObject);
            bgChan.clip = clip;
            bgChan.volume = volumeFact;
            bgChan.loop = true;

            bgChan.Play();

            float endVol = volumeFact;
            float fadeInTime = 4f;
            // Fades bgChan from 0 up to volumeFact over 4 seconds; an unknown id leaves the
            // current background untouched.
            LeanTween.value(gameObject, BgSoundFade, 0, endVol, fadeInTime).setEase(LeanTweenType.easeOutQuad);

        }
    }

    public void StopBgSound()
    {
        float volume   = bgChan.volume;
        float fadeTime = 4f;
        LeanTween.value(gameObject, BgSoundFade, volume, 0, fadeTime).setEase(LeanTweenType.easeOutQuad);
        // Stops the channel once the 4 second fade ends; Invoke calls by name, so renaming
        // BgSoundStopCompletely breaks this.
        Invoke("BgSoundStopCompletely", fadeTime);

    }

    void BgSoundFade(float vol)
    {
        bgChan.volume = vol;   
    }

    /// <summary>
    /// Stops immediately; a LeanTween fade already running keeps writing bgChan.volume until it
    /// finishes.
    /// </summary>
    public void BgSoundStopCompletely()
    {
        CancelInvoke();
        bgChan.Stop();
    }
}
