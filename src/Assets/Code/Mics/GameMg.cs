using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using InControl;

public class GameMg : MonoBehaviour {

	public static GameMg inst;

	public int storyId;
	public int taskId;
	public Color defaultBgColor;

	[Space(10)]
	public bool debug_ShowTrigs;
	public bool debug_IgnoreDeath;
	public bool debug_IngnoreObserve;
	public bool debug_CanFly;
	public bool debug_showFPS;
	[Space(10)]
	public bool debug_clearPlayerPrefs;
	private int numScenes;
	private int numStories;
	private int sceneId;
	/// <summary>
	/// Must line up with sceneNames by index. The counts sum to 15 stories.
	/// </summary>
	int[] numStoriesInScenes = new int[] {1, 4, 2, 2, 2, 3, 1 };
	private string[] sceneNames = new string[] {"s_reichstag", "s_museum", "s_baustelle", "s_airport", "s_alex", "s_bahnhof", "s_tvtower" };

	private string curSceneName = string.Empty;

	/// <summary>
	/// The first instance wins and persists across scene loads.
	/// </summary>
	void Awake() {
		
		//Check if instance already exists
		if (inst == null) {
			inst = this;
		}

		//If instance already exists and it's not this:
		else if (inst != this) {
			//Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a GameManager.
			Destroy(gameObject);    
		}

		//Sets this to not be destroyed when reloading scene
		DontDestroyOnLoad(gameObject);
	}

	void Start () {
		 
		// Must run before StoryId2SceneId, which loops over numScenes.
		numScenes = numStoriesInScenes.Length;
		numStories = CalcNumStories();
		sceneId = StoryId2SceneId (storyId);

       // Clearing comes before the init check, so cleared prefs are set up again.
       if ( debug_clearPlayerPrefs ) {
            PlayerPrefs.DeleteAll();
        }

		if ( false == PP_isStoryLocksInit() ) {
			PP_initStoryLocks();
		}

		GuiMg.inst.InitStorySelectors();
	}

	public void OnStoryDone() {
		SoundMg.inst.StopFxLoop ();
		SoundMg.inst.BgSoundStopCompletely ();
		SoundMg.inst.StopRollLoop ();
		SoundMg.inst.PlayFxSound (SoundId.trig_drumRoll, 1, 0);

		// move to next task (single level) or next story part (which is composed of tasks)

		storyId++;
		// storyId still advances past the last story, but nothing is unlocked and no done screen
		// is shown.
		if ( storyId >= numStories ) {
			// last story: nothing left to unlock
		} 
		// while we still have stories to go
		else {
			PP_unlockStory (storyId);
			// The 3.5 s delay lets the drum roll play first.
			Invoke ("ShowStoryDoneScreen", 3.5f );
			sceneId = StoryId2SceneId (storyId);

			taskId = 0;
		}
	}

	public void ShowStoryDoneScreen() {
		GuiMg.inst.SetPanel("blindcover");
		GuiMg.inst.ShowCoverImmediate();
	}

	/*
	 * Callback from GUIMg
	 */ 
	public void OnNextStoryButtClick() {

		string sceneName = sceneNames[sceneId];
		// If the same scene is already loaded, the task restarts instead of reloading.
		if (sceneName == curSceneName) {
			// means we activated a scene that is already loaded
			// at this point the story has already advanced (storyId++), but everything else in the scene stays the same
			// so we reset the levels to the beginnning
			taskId = 0;
			bool doCareForPlayerNFleer = true;
			LevelMg.inst.RestartTask(doCareForPlayerNFleer);
		}
		else { // means we are loading a new scene, and will activate it after it has fully loaded
			GuiMg.inst.ShowLoadFeedback ();
			curSceneName = sceneName;
			StartCoroutine (LoadSceneAsync (curSceneName));
		}
	}

	public void OnStorySelectorClick( int myStoryId ) {
		storyId = myStoryId; 
		taskId = 0;
		sceneId = StoryId2SceneId (storyId);

		curSceneName = sceneNames[sceneId];
		StartCoroutine(LoadSceneAsync(curSceneName));
	}

	/// <summary>
	/// Example: storyId 6 is in scene 2 (1+4=5 ≤ 6 &lt; 7), so the offset is 5 and the local id is
	/// 1.
	/// </summary>
	public int GetLocalStoryId() {
		int sceneId = StoryId2SceneId(storyId);
		int offset = 0;
		for (int i = 0; i < sceneId; i++) {
			offset += numStoriesInScenes[i];
		}
		return storyId - offset;
	}

	public int GetGlobalStoryId(int localStoryId) {
		int offset = 0;
		// Offsets by the current scene field, not by the scene of localStoryId.
		for (int i = 0; i < sceneId; i++) {
			offset += numStoriesInScenes [i];
		}
		offset += localStoryId;
		return offset;
	}

	private int StoryId2SceneId(int storyId) {
		int storyCount = 0;
		for (int i = 0; i < numScenes; i++) {
			storyCount += numStoriesInScenes [i];
			// Example: storyId 4 gives running counts 1 then 5, so it is in scene 1. Ids of 15 or
			// more return -1000, which cannot index sceneNames.
			if (storyCount > storyId) {
				return i;
			}
		}
		print ("dev: error with GameMg.StoryId2SceneId");
		return -1000;
	}

	int CalcNumStories() {
		int num = 0;
		for (int i = 0; i < numScenes; i++) {
			num += numStoriesInScenes[i];
		}
		return num;
	}

	public void OnCoinHit( int coinId ) {

	}

	public void Log(int id, string text) {
		
	}
		

	public void LoadMenuScene() {
		SceneManager.LoadScene("Selector");
	}

	public void StartLoadScene(string sceneName) {
		StartCoroutine(LoadSceneAsync(sceneName));
	}

	IEnumerator LoadSceneAsync(string sceneName) {
		// Waits one frame so changes made this frame, such as load feedback, are drawn before
		// loading starts.
		yield return null;

		AsyncOperation ao = SceneManager.LoadSceneAsync( sceneName );

		ao.allowSceneActivation = false;

		while (! ao.isDone) {
			// [0, 0.9] > [0, 1]
			if ( ao.progress == 0.9f) {
				ao.allowSceneActivation = true;
			}
			yield return null;
		}
	}
		
	private void PP_initStoryLocks() {


		// 1 means locked. Every story is locked first, then ids 0..14 are unlocked below.
		for (int i = 0; i < numStories; i++) {
			PlayerPrefs.SetInt ("S_" + i, 1);
			print ("S_" + i);
		}

		PP_unlockStory (0);
		PP_unlockStory (1);
		PP_unlockStory (2);
		PP_unlockStory (3);
		PP_unlockStory (4);
		PP_unlockStory (5);
		PP_unlockStory (6);
		PP_unlockStory (7);
		PP_unlockStory (8);
		PP_unlockStory (9);
		PP_unlockStory (10);
		PP_unlockStory (11);
		PP_unlockStory (12);
		PP_unlockStory (13);
		PP_unlockStory (14);

		// The flag is written last, so an interrupted init runs again.
		PlayerPrefs.SetInt ("S_initFlag", 1);
		PlayerPrefs.Save ();
	}

	private bool PP_isStoryLocksInit()  {
		// GetInt returns 0 for a missing key.
		return PlayerPrefs.GetInt ("S_initFlag") == 1;
	}

	public void PP_unlockStory(int storyId) {
		PlayerPrefs.SetInt ("S_" + storyId, 0);
		PlayerPrefs.Save ();
	}

	public bool PP_isStoryLocked(int storyId) {
		// A missing key reads as 0, so the story counts as unlocked.
		return PlayerPrefs.GetInt ("S_" + storyId) == 1;
	}
}
