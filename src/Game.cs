/*
 * Keeps one persistent game object alive across scene loads. It starts shared services, owns the
 * player, and provides scene loading, fading, tutorials and a clock. Levels call Initialize, which
 * creates the object only when no instance exists. Its Awake sets Current, starts the time sync
 * coroutine, and builds the player plus the fade and currency canvases, which all survive scene
 * loads. The sync coroutine stores a web-fetched epoch time in milliseconds, and GetUnixTime adds
 * the real time elapsed since then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Main Game class, singleton that is always present
/// </summary>
public class Game : MonoBehaviour
{
    public static Game Current;
    public NotificationManager NotificationManager;

	/// <summary>
	/// For animation scene, to specify which animation is played
	/// </summary>
	public LevelAnimation AnimationToPlayInLevel;

	/// <summary>
	/// Created in Awake, updated every frame from Update and saved whenever the application pauses
	/// or quits.
	/// </summary>
	Player m_Player;
	Image m_FadeScreen;
	TutorialDialog m_TutorialDialog;

	private void Awake()
	{
		Current = this;

		DOTween.Init(false, true, LogBehaviour.Default);

		InitSDKs();

		// The coroutine runs at once up to its first yield, but it only touches m_Player after
		// that yield, by which point Awake has assigned it.
		StartCoroutine(SyncMilliseconds());

		GameValues.Init();

		NotificationManager = new NotificationManager();

        m_Player = new Player();

		//Configure fade screen
		GameObject fadeScreen = Instantiate(Resources.Load<GameObject>("UI/FadeScreen"));
		// The fade image sits on its own object that survives scene loads, so a fade started
		// before LoadScene is still showing when the new scene appears.
		DontDestroyOnLoad(fadeScreen);
		m_FadeScreen = fadeScreen.GetComponentInChildren<Image>();

		//Create currency overview UI
		DontDestroyOnLoad(Instantiate(Resources.Load("UI/CurrencyCanvas")));

        //Create cheat canvas if this is a development build
        if (Debug.isDebugBuild || Application.isEditor)
            DontDestroyOnLoad(Instantiate(Resources.Load("CheatCanvas")));
    }

    void Start()
    {

    }

    private void Update()
    {
        m_Player.Update();
    }

    public static void Initialize()
	{
		if (Current)
			return;

		// Creating the object with Game as a component runs Awake immediately, so Current is set
		// before this returns.
		GameObject mainGame = new GameObject("MainGame", typeof(Game));
		DontDestroyOnLoad(mainGame);
	}

    public void OnApplicationQuit()
    {
	    m_Player.Save();
    }

    public void OnApplicationPause(bool pauseStatus)
    {
	    m_Player.Save();
    }

    private void OnEnable()
    {
        // Unity calls OnEnable after Awake, so the manager created there already exists here.
        NotificationManager.OnEnable();
    }

    private void OnDisable()
    {
        NotificationManager.OnDisable();
    }

    #region Sync UNIX Time

    private bool m_SyncedTime = false;
    private int m_SyncTryCount = 0;
    private long m_SyncedMilliseconds;
	private long m_LocalTimeWhenSynced;

    public IEnumerator SyncMilliseconds()
    {
        // Retries up to 100 times, ten seconds apart, until a response parses as a whole number.
        while (!m_SyncedTime && m_SyncTryCount < 100)
        {
            m_SyncTryCount++;

            string syncURL = "http://currentmillis.com/time/minutes-since-unix-epoch.php";
            WWW www = new WWW(syncURL);

            yield return www;

            if (long.TryParse(www.text, out m_SyncedMilliseconds))
            {
                // The service answers in minutes, so 2 becomes 120000 ms; the value therefore only
                // has minute resolution.
                m_SyncedMilliseconds = m_SyncedMilliseconds * 60000;
                m_SyncedTime = true;
                // Uses unscaled real time in ms, so the elapsed time that GetUnixTime adds is
                // unaffected by Time.timeScale.
                m_LocalTimeWhenSynced = (long)(Time.realtimeSinceStartup * 1000);

                //Get localtime
                System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                long utcMilliseconds = (long)(DateTime.UtcNow - epochStart).TotalMilliseconds;

                long timeDifference = Math.Abs(m_SyncedMilliseconds - utcMilliseconds);
                if (timeDifference > 300000)
                {
                    // More than 5 minutes time difference, time hack? Send analytics event
                    GameAnalytics.TrackCustomEvent("time_hack", new Dictionary<string, object>()
                            {
                                {"time_difference", timeDifference}
                            });
                }
                else
                {
                    // Within five minutes the finer device clock replaces the minute-rounded
                    // server value; beyond that the server value is kept.
                    m_SyncedMilliseconds = utcMilliseconds;
                }
            }
            www.Dispose();

            // Happens on the first attempt whether or not it succeeded.
            if (m_SyncTryCount == 1)
            {
				//Start send and retrieve cloud data sequence once
				yield return new WaitForSeconds(0.5f);
	            m_Player.SendGameStartEvent();
            }

            //Sleep a while before retrying in case not internet
            yield return new WaitForSeconds(10.0f);
        }
    }

    public long GetUnixTime()
    {
        if (m_SyncedTime)
        {
            // With a sync at 1,000,000 ms while real time read 5000 ms, a call at 8000 ms returns
            // 1,003,000.
            return m_SyncedMilliseconds + (long)(Time.realtimeSinceStartup * 1000 - m_LocalTimeWhenSynced);
        }

        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        long utcMilliseconds = (long)(DateTime.UtcNow - epochStart).TotalMilliseconds;
        return utcMilliseconds;
    }
    
    /// <summary>
    /// Expects milliseconds, not seconds, and returns local time.
    /// </summary>
    public static DateTime UnixTimeStampToDateTime(long unixTimeStamp)
    {
        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        dt = dt.AddMilliseconds(unixTimeStamp).ToLocalTime();
        return dt;
    }

	public bool HasSyncedTime()
	{
		return m_SyncedTime;
	}

	#endregion

	#region Scene Transisitions

	public void LoadScene(string sceneName, bool fadeIn = true)
	{
		if (fadeIn)
		{
			// Starts from fully transparent so the fade runs the full range from 0 to 1.
			m_FadeScreen.color = new Color(0, 0, 0, 0);
			StartCoroutine(LoadSceneWithFade(sceneName));
		}
		else
			GotoScene(sceneName);
	}

	IEnumerator LoadSceneWithFade(string sceneName)
	{
		FadeScreenIn();

		// Slightly longer than the one-second fade, so the screen is fully black when the scene
		// switches.
		yield return new WaitForSeconds(1.1f);
		GotoScene(sceneName);
	}

	void GotoScene(string sceneName)
	{
		GameAnalytics.TrackCustomEvent("scene_open", new Dictionary<string, object>()
		{
			{"scene_name", sceneName}
		});

		m_Player.SyncDisplayValues();
		SceneManager.LoadScene(sceneName);
	}

	public void LoadAnimationScene(string scene, LevelAnimation animation, bool fadeIn = true)
	{
		// Level.Start reads this in the loaded scene and then clears it.
		AnimationToPlayInLevel = animation;
		LoadScene(scene, fadeIn);
	}

	#endregion

	#region SDK Init

	public static void InitSDKs()
	{
		//Initialize Appsflyer
		AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
		
		//Initialize Unity Ads
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");

		//Initialize Appsflyer
		AppsFlyer.setAppID("YOUR_APP_ID");
		AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
	}

	#endregion

	#region Fade Screen

	public void SetFadeScreenColor(Color color)
	{
		m_FadeScreen.color = color;
	}

	public void FadeScreenIn()
	{
		// SetUpdate(true) runs the tween on unscaled time, so it still plays while Time.timeScale
		// is 0.
		m_FadeScreen.DOFade(1, 1.0f).SetUpdate(true);
	}

	public void FadeScreenOut()
	{
		m_FadeScreen.DOFade(0, 1.0f).SetUpdate(true);
	}

	#endregion

	#region Tutorial

	/// <summary>
	/// Shows nothing in these cases: the tutorial was already seen, it is unknown, it needs more
	/// finished levels, or any dependency is still unseen. A dialog that is already showing a
	/// tutorial is left alone.
	/// </summary>
	public void ShowTutorial(string tutorialTag, Button FocusButton = null, float panelOffsetX = 0, float panelOffsetY = 0)
	{
		//Seen this tutorial already?
		if (m_Player.HasSeenTutorial(tutorialTag))
			return;

		//Find tutorial in database
		Tutorial tutorial = TutorialDatabase.GetDatabase().GetTutorial(tutorialTag);
		if (tutorial == null || tutorial.GameplaysRequired > m_Player.GetPlayerData().LevelsFinished)
			return;

		//Wait for dependend tutorials
		for (int i = 0; i < tutorial.DependendTutorials.Length; i++)
		{
			if (!m_Player.HasSeenTutorial(tutorial.DependendTutorials[i]))
				return;
		}

		if (m_TutorialDialog == null)
		{
			// Created on first use and kept across scene loads; ShowMessage shares this same
			// dialog.
			m_TutorialDialog = Instantiate(Resources.Load<GameObject>("UI/TutorialDialog")).GetComponent<TutorialDialog>();
			DontDestroyOnLoad(m_TutorialDialog);
		}

		m_TutorialDialog.gameObject.SetActive(true);

		if (!m_TutorialDialog.ShowingTutorial)
		{
			if (FocusButton != null)
				m_TutorialDialog.ShowTutorial(tutorial, FocusButton, panelOffsetX, panelOffsetY);
			else
				m_TutorialDialog.ShowTutorial(tutorial);
		}
	}

	public void ShowMessage(string message)
	{
		if (m_TutorialDialog == null)
		{
			m_TutorialDialog = Instantiate(Resources.Load<GameObject>("UI/TutorialDialog")).GetComponent<TutorialDialog>();
			DontDestroyOnLoad(m_TutorialDialog);
		}

		m_TutorialDialog.gameObject.SetActive(true);

		// A message never interrupts a running tutorial; in that case it is dropped.
		if (!m_TutorialDialog.ShowingTutorial)
		{
			m_TutorialDialog.ShowMessage(message);
		}
	}

	public bool ShowingTutorialOrMessage()
	{
		return m_TutorialDialog != null && m_TutorialDialog.ShowingTutorial;
	}

	#endregion

	public static AudioSource GetAudioSource()
	{
		// Uses the level's main source and falls back to the main camera's AudioSource when no
		// level is active.
		if (Level.Current)
			return Level.Current.GetMainAudioSource();

		return Camera.main.GetComponent<AudioSource>();
	}
}
