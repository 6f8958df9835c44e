/*
 * Runs a level as an ordered list of stories, each holding tasks. Awake caches the scene's player,
 * badguy, fleer, star particles and camera, then numbers every story and initialises its tasks.
 * Start hides the debug texts unless FPS display is on, covers the screen in black and restarts
 * the task that GameMg names. OnTaskEnd moves on to the next task or reports that the story is
 * done. OnDeath plays a crash sound and restarts the task four seconds later. Only one obstacle
 * spawner is active at a time, and it is held in curSpawner.
 */
using UnityEngine;
using UnityEngine.UI;


public class LevelMg : MonoBehaviour {
	int numTasks;
	[HideInInspector] public Vehicle player;
	[HideInInspector] public ParticleSystem starPartics;
	[HideInInspector] public Fleer fleer;
	[HideInInspector] public CameraMg cam;
	[HideInInspector] public Badguy badguy;

	[Space(20)]
	public Story[] stories;

	string curIdStr;
	Text tf1;
	Text tf2;
	
	Task[] tasks;
	Task curTask;
	Story curStory;
	int curStoryId;
	int curTaskId;

	float updateInterval = 0.5F;
	public static LevelMg inst = null;


	/// <summary>
	/// The first instance claims the static inst and later duplicates destroy their game object.
	/// The objects "Player", "Badguy" and "Fleer" must exist in the scene, while "StarPartics" is
	/// optional.
	/// </summary>
	void Awake () {
		if (inst == null) {
			inst = this;
		}
		else if (inst != this) {
			Destroy (gameObject);    
		}
		
		player = GameObject.Find("Player").GetComponent<Vehicle>();	
		badguy = GameObject.Find("Badguy").GetComponent<Badguy>();	
		fleer = GameObject.Find("Fleer").GetComponent<Fleer>();		
		GameObject starPartObj = GameObject.Find("StarPartics");
		if (starPartObj != null) {
			starPartics = starPartObj.GetComponent<ParticleSystem> ();
			starPartics.Stop ();
		}
		cam = Camera.main.GetComponent<CameraMg>();

		// Runs in Awake so that every task is initialised before Start calls RestartTask.
		InitStoriesAndTasks();
	}

	void Start() {	
		tf1 = GameObject.Find ("Tf1").GetComponent<Text>();	
		tf2 = GameObject.Find ("Tf2").GetComponent<Text>();	
		if (!GameMg.inst.debug_showFPS) {
			GameObject.Find ("Tf1").SetActive (false);
			GameObject.Find ("Tf2").SetActive (false);
		}

		timeLeft = updateInterval;	

		GameObject blackImgObj = GameObject.Find("BlackImg");
		// A duration of 0 makes the black image fully opaque at once.
		LeanTween.alpha(blackImgObj.GetComponent<RectTransform>(), 1, 0);
		GuiMg.inst.SetPanel("blackcover");

		RestartTask(true);
	}

	void InitStoriesAndTasks() {
		int numStories = stories.Length;

		for (int i = 0; i < numStories; i++) {
			Story story = stories[i];
			story.id = i;
			int numTasks = story.tasks.Length;
			for (int j = 0; j < numTasks; j++) {
				Task task = story.tasks[j];
				task.Init(story);
			}
		}
	}

	void InitStoryCoins() {
	}

	public void OnNextStoryButtClick() {
		GameMg.inst.OnNextStoryButtClick ();
	}


	ObstacsSpawner curSpawner;

	/// <summary>
	/// Stops and resets the previous spawner, so only the latest registered spawner keeps running.
	/// </summary>
	public void RegisterSpawner(ObstacsSpawner spawner) {
		if (curSpawner != null) {
			curSpawner.StopAndReset ();
		}
		curSpawner = spawner;
	}

	/// <summary>
	/// Both indices are read from GameMg on every call, so GameMg's task id must lie inside the
	/// current story's tasks array.
	/// </summary>
	public void RestartTask(bool DoCareForPlayerNFleer) {
		curStoryId = GameMg.inst.GetLocalStoryId ();
		curTaskId = GameMg.inst.taskId;


		curStory = stories[curStoryId];
		curTask = curStory.tasks[curTaskId];
		curTask.Restart (DoCareForPlayerNFleer);	
	}


	public void OnTaskEnd() {
		Log ("taskEnd", 1);

		if (curSpawner != null) {		
			curSpawner.StopAndReset ();			
		}
		curTask.Stop ();

		// For a story with 3 tasks, ending task 2 makes curTaskId 3, which is at least 3, so the
		// story is reported done. Otherwise GameMg.taskId is advanced and the next task restarts
		// with false.
		curTaskId++;
		int numTasksCurStory = curStory.tasks.Length;
		if (curTaskId >= numTasksCurStory) {
			curStoryId++;

			player.OnStoryDone();
			GameMg.inst.OnStoryDone ();		
		}
		else {
			GameMg.inst.taskId = curTaskId;
			bool doCareForPlayerNFleer = false;
			RestartTask(doCareForPlayerNFleer);
		}
	}
	public void OnDeath(string animStr) {
		player.OnDeath (animStr);

		// With debug_IgnoreDeath set, the task keeps running and the player is unfrozen after 2
		// seconds.
		if (GameMg.inst.debug_IgnoreDeath) {
			Invoke ("DebugUnfreezeAfterDeath", 2);
			return;
		}

		curTask.PauseAnims ();

		SoundMg.inst.StopFxLoop ();
		SoundMg.inst.BgSoundStopCompletely ();
		if (player.vehicType == VehicType.Ballon) {
			SoundMg.inst.PlayFxSound (SoundId.vehic_ballonZu, 1);

		} else if (player.vehicType == VehicType.Boat) {
			SoundMg.inst.PlayFxSound (SoundId.trig_bootPlatz, 1);
		} else {
			SoundMg.inst.PlayFxSound (SoundId.crash_hofall_ph3, 1);
		}
		
		// Invoke calls the method by its string name, so renaming RestartTaskAfterDeath breaks
		// this call silently.
		Invoke ("RestartTaskAfterDeath", 4);
		GuiMg.inst.SetPanel ("blackcover");
		GuiMg.inst.StartFadeCover (1);
	}


	void RestartTaskAfterDeath() {
		GuiMg.inst.SetPanel("blackcover");
		RestartTask(true);
	}
	void DebugUnfreezeAfterDeath() {
		player.Unfreeze ();
	}

	/// <summary>
	/// EndShitMove is always scheduled 1.2 s later. The move itself starts only when sucker is left
	/// of shit.
	/// </summary>
	public void OnShitHit (Transform sucker, Transform shit) {
		this.sucker = sucker;
		this.shit = shit;
		Invoke ("EndShitMove", 1.2f);
		if (sucker.position.x < shit.position.x && !doShitMove) {
			doShitMove = true;
		}
	}

	Transform sucker;
	Transform shit;
	bool doShitMove;

	void Update () {
		if (doShitMove) {
			// Pulls shit toward a point 0.4 units left of sucker at 10 units per second, and parks
			// it once it reaches sucker's x or passes it.
			Vector3 suckPos = sucker.transform.position - Vector3.right*0.4f;
			Vector3 moveShitPos = Vector3.MoveTowards (shit.transform.position, suckPos, 10 * Time.deltaTime);
			if (moveShitPos.x <= sucker.transform.position.x) {
				EndShitMove ();
			}
			else {
				shit.transform.position = moveShitPos;
			}
		}

		if (GameMg.inst.debug_showFPS) {
			FPScounter ();
		}
	}

	void EndShitMove() {
		doShitMove = false;
		// Parks the object at y 10000 instead of deactivating it.
		shit.gameObject.transform.position = Vector3.up * 10000;
	}


	protected float framesAccumulated = 0;
	protected float framesDrawnInTheInterval = 0;
	protected float timeLeft; 
	/// <summary>
	/// Averages timeScale/deltaTime over 0.5 s windows. For example, 30 frames at a deltaTime of
	/// 1/60 and a timeScale of 1 show "FPS: 60.00".
	/// </summary>
	void FPScounter() {
		framesDrawnInTheInterval++;     
		framesAccumulated += Time.timeScale/Time.deltaTime;
		timeLeft -= Time.deltaTime;
		
		if( timeLeft <= 0.0 )
		{
			this.Log( "FPS: " + (framesAccumulated/framesDrawnInTheInterval).ToString("f2"), 2 );
			framesDrawnInTheInterval = 0;
			framesAccumulated = 0;
			timeLeft = updateInterval;
		}
	}
	public void Log(string msg, int id) {
		if (!GameMg.inst.debug_showFPS)
			return;

		// An id of 1 writes to tf1, and any other id writes to tf2.
		Text tf = (id == 1) ? tf1 : tf2;
		tf.text = msg;
	}
}
