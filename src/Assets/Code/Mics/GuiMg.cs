/*
 * Singleton UI manager that shows locked and unlocked story selectors, switches screens and cover
 * panels through CanvasGroup alpha and input flags, and forwards button clicks to GameMg after
 * stopping sounds and tweens. Panels are looked up by GameObject name on every call, so scenes
 * need objects with those names. SetPanel picks the current panel, and ShowCoverImmediate and
 * StartFadeCover then act on it.
 */
using UnityEngine;
using InControl;
using UnityEngine.UI;
using SVGImporter;

public class GuiMg : MonoBehaviour {

	public static GuiMg inst = null;
	private CanvasGroup curPanel;
	AudioSource butSound;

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
	}

	void Start() {

		InitStorySelectors ();
	}

	public void InitStorySelectors() {

		StorySelector[] selectors = GameObject.FindObjectsOfType<StorySelector>();

		// In a scene without selectors nothing happens, and no sound plays either.
		if (selectors.Length == 0) {
			return;
		}

		GetComponent<AudioSource>().Play();

		foreach(StorySelector sel in selectors) {

			bool isStoryLocked = GameMg.inst.PP_isStoryLocked(sel.id);

			SVGImage selectorSVG = sel.gameObject.GetComponent<SVGImage>();
			// Locked selectors are faded to 40% and ignore clicks. Unlocked ones hide their "lock"
			// child image and accept clicks.
			if (isStoryLocked) {
				selectorSVG.color = new Color(1, 1, 1, 0.4f);
				selectorSVG.raycastTarget = false;
			} else {
				SVGImage lockImg = selectorSVG.transform.Find("lock").GetComponent<SVGImage> ();
				lockImg.enabled = false;
				selectorSVG.raycastTarget = true;
			}
		}
	}

	public void LoadMenuScene() {
		// clean up before leaving game scene
		SoundMg.inst.BgSoundStopCompletely ();
		SoundMg.inst.StopRollLoop ();
		SoundMg.inst.StopFxLoop ();

		// Cancels every running LeanTween tween before the menu scene is loaded.
		LeanTween.cancelAll();
		GameMg.inst.LoadMenuScene ();
	}

	public void StartLoadScene(string sceneName) {
		GameMg.inst.StartLoadScene (sceneName);
	}

	public void OnStorySelectorClick(StorySelector sel) {
		GameObject loadFeedback = GameObject.Find("loadFeedback");
		CanvasGroup c = loadFeedback.GetComponent<CanvasGroup> ();
		c.alpha = 1;
		c.blocksRaycasts = true;

		GameMg.inst.OnStorySelectorClick (sel.id);
	}

	public void OnScreenSelectorClick(int screenId) {

		// Exactly three screens, screen_0 to screen_2, are handled. Only alpha changes, so the
		// hidden screens keep their input settings.
		for (int i = 0; i < 3; i++) {

			GameObject screenGo = GameObject.Find("screen_" + i);
			CanvasGroup c = screenGo.GetComponent<CanvasGroup>();

			if ( i == screenId) {
				c.alpha = 1;
			} else {
				c.alpha = 0;
			}
		}
	}

	public void OnNextStoryButtClick() {

		SoundMg.inst.BgSoundStopCompletely ();
		SoundMg.inst.StopRollLoop ();

		// Stops the camera's coroutines, such as an observation in progress, so they stop moving
		// the camera.
		Camera.main.GetComponent<CameraMg> ().StopAllCoroutines ();

		GameMg.inst.OnNextStoryButtClick();
	}

	public void ShowLoadFeedback() {
		GameObject loadFeedback = GameObject.Find ("loadFeedback");
		CanvasGroup c = loadFeedback.GetComponent<CanvasGroup> ();
		c.alpha = 1;
	}

	public void SetPanel(string panelName) {

		curPanel = GameObject.Find (panelName).GetComponent<CanvasGroup> ();

		// Both covers are reset to hidden and inert first. The chosen panel, which may be one of
		// them, is made interactive after that reset, so this order matters.
		CanvasGroup blindCover = GameObject.Find ("blindcover").GetComponent<CanvasGroup> ();
		CanvasGroup blackCover = GameObject.Find ("blackcover").GetComponent<CanvasGroup> ();

		blindCover.alpha = blackCover.alpha = 0;
		blackCover.interactable = blindCover.interactable = false;
		blackCover.blocksRaycasts = blindCover.blocksRaycasts = false;

		curPanel.interactable = true;
		curPanel.blocksRaycasts = true;
	}

	public void ShowCoverImmediate() {
		curPanel.alpha = 1.0f;
	}

	public void StartFadeCover (float alpha){
		// An alpha of 1 fades in from 0 to 1, and any other value fades out from 1 to 0, over 3 s
		// after a 0.5 s delay. Input is switched off immediately only when fading to 0.
		float start = alpha == 1.0f ? 0 : 1;
		float end = alpha == 1.0f ? 1 : 0;

		curPanel.alpha = alpha == 1.0f ? 0 : 1;

		if ( alpha == 0) {
			curPanel.interactable = false;
			curPanel.blocksRaycasts = false;
		}

		LeanTween.value(gameObject, TweenPanelAlpha, start, end, 3.0f).setEase(LeanTweenType.easeOutQuad).setDelay(0.5f);
	}

	void TweenPanelAlpha(float alpha) {
		curPanel.alpha = alpha;
	}
}
