/*
 * Pauses the game with a half-black fade and an overlay showing the level name, resumes it, and
 * runs a hint button that either replays an instructions video or shows a rewarded ad followed by
 * the next hint. The static paused flag is shared through isPaused and setPaused. Pause sets
 * timeScale to 0 and records the unscaled start time, and Play reports the paused span to
 * PlayController. A sceneLoaded handler registered in Start rechecks which helpers the new scene
 * has and resets the hint count; OnDisable removes it. Ad results arrive in HandleShowResult.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour 
{
	public GameObject overlayMenu;
	public Button hintsButton;
	public Toggle soundToggle;
	public static PauseMenu instance;
	private static bool paused = false;
	private Hints hints;
	private bool showingCustomDialog = false;
	/// <summary>
	/// Counts hint requests since the last scene load.
	/// </summary>
	private int _hintsWatched = 0;
	private float _pauseStartTime;
	private bool showingAdd = false;
	private bool lostFocusDuringAdd = false;
	private InstructionsVideo instructions;
	private UnityAction<Scene, LoadSceneMode> onSceneLoaded;

	public static bool isPaused()
	{
		return paused;
	}

	public static void setPaused(bool newPaused)
	{
		paused = newPaused;
	}

	public int hintsWatched
	{
		get
		{
			return _hintsWatched;
		}
	}

	void Start () 
	{
		instance = this;
		setPaused(false);
		overlayMenu.SetActive (false);
		enableDisableHintsButton();
		this.GetComponent<Canvas>().worldCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

		try
		{
			// The toggle being on means muted, so the listener passes !value to toggleSounds.
			soundToggle.isOn = PlayerData.getBooleanSetting("soundsMuted", false);
		}
		catch(Exception error)
		{
			Debug.LogError (error);
		}
			

		soundToggle.onValueChanged.AddListener(delegate (bool value) 
			{
				Settings.toggleSounds(!value);
			});

		onSceneLoaded = (Scene scene, LoadSceneMode mode) =>
		{
			enableDisableHintsButton();
			_hintsWatched = 0;
		};
		SceneManager.sceneLoaded += onSceneLoaded;
	}

	private void enableDisableHintsButton()
	{
		hints = GameObject.FindObjectOfType<Hints> ();
		instructions = GameObject.FindObjectOfType<InstructionsVideo> ();
		if (hints == null && instructions == null)
		{
			hintsButton.gameObject.SetActive (false);
		}
		else
		{
			hintsButton.gameObject.SetActive (true);
			// The button is usable when an ad is ready or an instructions video is present.
			hintsButton.interactable = (Advertisement.IsReady() || instructions != null);
		}
	}

	internal void highlighHintButton()
	{
		if (hintsButton.gameObject.activeInHierarchy && hintsButton.interactable) 
		{
			var animation = hintsButton.GetComponentInParent<DOTweenAnimation>();
			animation.DORewindAndPlayNext ();
		}
	}

	//to be used by hints, no overlay but maybe some dialog box - "pause with dialog"
	public void Pause(bool withoutAnimation = true)
	{
		// A call with a single bool binds here and always shows the overlay.
		Pause (withoutAnimation,false);
	}

	public void Pause(bool withoutAnimation, bool customDialog = false)
	{
		// Repeated calls are ignored, so the first pause start time is kept.
		if (paused) {
			return;
		}
		setPaused(true);
		Time.timeScale = 0;
		_pauseStartTime = Time.unscaledTime;
		FadeScreen.instance.fadeToHalfBlack (withoutAnimation);
		showingCustomDialog = customDialog;

		if (!customDialog) {
			overlayMenu.SetActive (true);
			Text text = GetComponentInChildren<Text> ();
			var section = PlayController.episodeInfo.getCurrentSection ();
			if (section != null) {
				text.text = section.getCurrentLevelName();
			}

		}
	}

	public void Play()
	{
		setPaused (false);
		// Resumes at a timeScale of 2, not 1.
		Time.timeScale = 2;
		PlayController.instance.reportPausedTime (Time.unscaledTime - _pauseStartTime);
		FadeScreen.instance.fadeIn ();
		if (!showingCustomDialog) {
			overlayMenu.SetActive (false);		
		}
	}

	public void GoToMenu()
	{
		Time.timeScale = 2;
		var changeScene = FindObjectOfType<ChangeScene>();
		changeScene.ChangeToPreviousScene();
	}

	void OnDisable()
	{
		SceneManager.sceneLoaded -= onSceneLoaded;
	}
		
	public void ShowRewardedAd()
	{
		// Ignored while paused or while an ad is pending.
		if (isPaused () || showingAdd) {
			return;
		}
		_hintsWatched++;
		if(instructions != null) {
			instructions.replayInstructions ();
		}
		else if (Advertisement.IsReady ("rewardedVideo") && hints.isNextHintAvailable()) 
		{ 
			showingAdd = true;
			lostFocusDuringAdd = false;
			setPaused (true);
			_pauseStartTime = Time.unscaledTime;
			FadeScreen.instance.fadeToFullBlack ();
			StartCoroutine (waitAndShowAdd());

		} 
		else 
		{
			hintsButton.interactable = false;
		}
		// restartLevel runs on every path past the guard, including while the ad is only starting.
		LevelCompleteScript.instance.restartLevel ();
	}

	IEnumerator waitAndShowAdd()
	{
		// Waits 0.6 s of scaled time after the full-black fade starts before showing the ad.
		yield return new WaitForSeconds (0.6f);
		var options = new ShowOptions { resultCallback = HandleShowResult };
		Advertisement.Show("rewardedVideo", options);
		yield return null;
	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		// Play clears the paused flag and reports the time elapsed since the ad started.
		case ShowResult.Finished:
			FadeScreen.instance.fadeIn ();
            Play();
			hints.showNextHint ();
			PlayController.adShownTime = Time.time;
			if (!hints.isNextHintAvailable()) 
			{
				hintsButton.interactable = false;
			}
			break;
		case ShowResult.Skipped:
			Pause (true);
			break;
		case ShowResult.Failed:
			Pause (true);
			break;
		}
		showingAdd = false;
	}

	void OnApplicationPause(bool appPaused)
	{
		// When the OS pauses the app outside an ad and the game is not already paused, it pauses
		// without animation.
		if (appPaused && !showingAdd && !paused) 
		{
			Pause (true);
		}
	}
}
