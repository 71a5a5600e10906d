/*
 * Persistent singleton that reports game start, tutorial completion and game over to Unity
 * Analytics, GameAnalytics and Facebook App Events. Awake discards duplicates, keeps the object
 * across scenes and sets the frame rate. Start spawns the analytics prefab and begins Facebook
 * initialisation. When Facebook is not ready, each report restarts initialisation instead of
 * logging there. A PlayerPrefs game counter and a tutorial flag persist between runs.
 */
using UnityEngine;
using UnityEngine.Events;
using Facebook.Unity;
using System.Collections.Generic;

public class DalmevanHelper : MonoBehaviour
{
	public const string GAME_COUNT = "GAME_COUNT";
	public const string GAME_START = "Game Start";
	public const string GAME_OVER = "Game Over";

	public GameObject gameAnalytics;

	public static DalmevanHelper instance;

	private bool activateAppDone;

	void Awake()
	{
		// Finding more than one helper means another copy is already alive, so this one removes
		// itself and skips setup.
		if (FindObjectsOfType<DalmevanHelper> ().Length > 1)
		{
			Destroy (gameObject);
			return;
		}

		DontDestroyOnLoad (gameObject);
		instance = this;
		GameAnalyticsSDK.GameAnalytics.Initialize ();

		AAUtils.InitFrameRate ();
		// Frame rate is applied again after every scene load through AAUtils' event.
		AAUtils.OnSceneLoaded.AddListener (() => AAUtils.InitFrameRate());
	}

	void Start ()
	{
		Instantiate (gameAnalytics);
		GameAnalyticsSDK.GameAnalytics.Initialize ();
		StartInit ();
	}

	void StartInit ()
	{
		// Init finishes in InitCallback; activateAppDone keeps ActivateApp to at most one call per
		// instance on either path.
		if (!FB.IsInitialized) {
			FB.Init (InitCallback, OnHideUnity);
		} else {
			if(activateAppDone == false) {
				FB.ActivateApp ();
				activateAppDone = true;
			}
		}
	}

	void InitCallback ()
	{
		if (FB.IsInitialized) {
			if(activateAppDone == false) {
				FB.ActivateApp ();
				activateAppDone = true;
			}
			Dictionary<string, object> properties = new Dictionary<string, object>();
			properties["fb_content_id"] = "ContentID : New game";
			properties["fb_description"] = "Description : New game";
			properties["fb_success"] = "Sucess : New game";
			FB.LogAppEvent("fb_mobile_tutorial_completion", null, properties);
		}
	}

	public void OnNewGameStart()
	{
		// Example: a stored 4 becomes 5 and is sent as fb_level "5"; the first game ever reports
		// 1.
		int game_count = PlayerPrefs.GetInt (GAME_COUNT, 0);

		game_count += 1;

		Dictionary<string, object> properties = new Dictionary<string, object>();
		properties["fb_description"] = GAME_START;
		properties["fb_level"] = game_count.ToString();

		UnityEngine.Analytics.Analytics.CustomEvent(GAME_START, properties);
		GameAnalyticsSDK.GameAnalytics.NewProgressionEvent (GameAnalyticsSDK.GAProgressionStatus.Start, "game");

		if (FB.IsInitialized) {
			FB.LogAppEvent("fb_mobile_activate_app", null, properties);
		} else {
			StartInit ();
		}
		// The incremented count is stored only after the events are sent.
		PlayerPrefs.SetInt (GAME_COUNT, game_count);
	}


	/// <summary>
	/// Only the key's presence matters: the setter always writes 0 and saves, whatever value is
	/// assigned, and the getter returns true once the key exists.
	/// </summary>
	public bool alreadyCompletedTutorial {
		get {
			if (PlayerPrefs.HasKey ("alreadyCompletedTutorial")) {
				return true;
			}

			return false;
		}
		set {
			PlayerPrefs.SetInt ("alreadyCompletedTutorial", 0);
			PlayerPrefs.Save ();
		}
	}

	public void OnTutorialCompleted(int nombreDessai)
	{
		// Reports only the first time; the flag is set before the Facebook check, so later calls
		// return early even if Facebook was not ready.
		if (alreadyCompletedTutorial == true)
			return;

		Dictionary<string, object> properties = new Dictionary<string, object>();
		properties["fb_description"] = "Tutorial Completed";
		properties["fb_level"] = nombreDessai.ToString();

		UnityEngine.Analytics.Analytics.CustomEvent("Tutorial Completed", properties);

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("Tutorial Completed", nombreDessai);

		alreadyCompletedTutorial = true;
		
		if (FB.IsInitialized) {
			FB.LogAppEvent("fb_mobile_tutorial_completion", null, properties);
		} else {
			StartInit ();
		}
	}

	public void OnGameOver(int score)
	{
		Dictionary<string, object> properties = new Dictionary<string, object>();
		properties["fb_description"] = GAME_OVER;
		properties["fb_level"] = score.ToString();
		
		UnityEngine.Analytics.Analytics.CustomEvent(GAME_OVER, properties);

		GameAnalyticsSDK.GameAnalytics.NewProgressionEvent (GameAnalyticsSDK.GAProgressionStatus.Complete, "game", score);
		
		// No Facebook event is logged for game over; this only starts initialisation when the SDK
		// is not ready.
		if (FB.IsInitialized) {
		} else {
			StartInit ();
		}
	}

	/// <summary>
	/// PlayerPrefs is flushed on quit, destroy, pause and focus changes so the counter and tutorial
	/// flag persist.
	/// </summary>
	void OnApplicationQuit()
	{
		PlayerPrefs.Save ();
	}
	
	void OnDestroy()
	{
		PlayerPrefs.Save ();
	}
	
	void OnApplicationPause(bool pause) {
		PlayerPrefs.Save ();
	}
	
	void OnApplicationFocus(bool focus)
	{
		PlayerPrefs.Save ();
	}
	
	void OnHideUnity(bool isGameShown) {
	}
}
