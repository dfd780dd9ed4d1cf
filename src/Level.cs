/*
 * Runs one scene's lifecycle: camera, UI canvases, balloons, audio, the shift state machine and
 * checkout combos. Awake ensures the persistent Game exists and creates per-scene systems and UI.
 * Start places the camera, activates one mouse, applies global upgrades and enters Intro,
 * optionally playing an animation handed over by Game. Update leaves Intro once that animation
 * finishes, either returning to the map or entering FreeWalk. It ends the shift when ShiftClosing
 * has no customers and the hero has no tasks. StartShift, CloseShift and EndShift step through
 * Shift, ShiftClosing and PostShift.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A level is described by a single scene, and this script oversees all actions that can be found in said scene
/// </summary>
public class Level : MonoBehaviour
{
	public static Level Current;
	/// <summary>
	/// Static, but replaced with a fresh instance in every level's Awake.
	/// </summary>
	public static LevelStatistics LevelStats;

	public string LevelName;
	public Camera MainCamera;
	public Camera UiParticleCamera;
	public Camera BlurCamera;
	public AudioSource MusicAudioSource;
	public Transform MainCameraPosition;
	public Transform SideLocationCameraPosition;
	public GameObject DefaultMessageBalloon;
	public string LevelTutorial;
	public LevelEvent[] LevelEvents;

	[HideInInspector]
	public List<Customer> Customers;

    [HideInInspector]
    public GameObject InGameUiCanvas;

    [HideInInspector]
    public GameObject BalloonCanvas;

    [HideInInspector]
    public UIParticleLayer UIParticleLayer;

	[HideInInspector]
	public EditPlacementDialog EditPlacementDialog;

    [HideInInspector]
    public LevelEvent LevelEvent;

	[Header("Assets")]
	public AudioClip LevelStartSound;
	public AudioClip LevelEndSound;

	public ProductManager ProductManager;
    [HideInInspector]
	public Mouse[] Mouses;

    /// <summary>
    /// StartShift compares this with &gt;=, so that check depends on the declared order of
    /// GameState.
    /// </summary>
    GameState m_GameState;
	public bool IsGameplayScene = true;

	bool m_GamePaused;
	bool m_DebugMode;

	public LevelAnimation TestAnimation;
	LevelAnimation m_ShiftAnimation;	
	AudioListener m_AudioListener;
	AudioSource m_AudioSource;

	Transform m_CameraMainPosition;
	Transform m_CameraOverwritePosition;

	/// <summary>
	/// Counts down only during gameplay; reaching zero resets the delivery combo count.
	/// </summary>
	float m_DeliveryComboTimer;
	int m_DeliveryComboCount;
	/// <summary>
	/// Raised by OnCheckout and cleared only by ResetCheckoutCombo.
	/// </summary>
	int m_CheckoutComboCount;
	float m_GamePlayTime;
	bool m_IsAnimationScene;

	/// <summary>
	/// Invoked on each left mouse button press before Update runs any state logic.
	/// </summary>
	public Action OnUserInput;

	void Awake()
	{
		//Use singleton game instance
		Current = this;
		// Ensures Game.Current exists before this level's Start and other scripts use it.
		Game.Initialize();

		LevelStats = new LevelStatistics();
		// Runs in Awake so the balloon canvas and particle layer exist before any Start requests
		// balloons.
		CreateGameUi();

		ProductManager = new ProductManager();

		TaskSystem.Current = new TaskSystem();
	}

	void Start()
	{
		// Waits half a second, then lifts the black screen left by Game.LoadScene.
		DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => { Game.Current.FadeScreenOut(); });

		//Configure main camera
		m_AudioListener = MainCamera.GetComponent<AudioListener>();
		m_AudioSource = MainCamera.GetComponent<AudioSource>();

		// Without a configured position, the level's own transform becomes the camera's home.
		// MainCameraPosition is rewritten to match so IsCameraOnMainLocation compares equal.
		m_CameraMainPosition = MainCameraPosition ? MainCameraPosition.transform : this.transform;
		MainCameraPosition = m_CameraMainPosition;
		MainCamera.transform.position = MainCameraPosition.position;
		MainCamera.transform.rotation = MainCameraPosition.rotation;

		//Select a random mouse model for current level
		SelectMouse();

		ApplyGlobalUpgradeEffects();

		//Start level
		m_GameState = GameState.Intro;

		//Animation scene?
		if (Game.Current.AnimationToPlayInLevel != null)
		{
			CreateAnimation(Game.Current.AnimationToPlayInLevel);
			// Cleared so a later scene loaded without an animation does not replay it.
			Game.Current.AnimationToPlayInLevel = null;
			
			//Disable gameplay for animation scene
			if (!IsGameplayScene)
			{
				m_IsAnimationScene = true;				
			}
		}
	}

	void Update()
	{
		//Register mouse presses
		if (Input.GetMouseButtonDown(0))
		{
			if (OnUserInput != null)
				OnUserInput();
		}

        //Move camera
        MoveToCameraPosition();

        //Leave the intro once the intro animation is finished
        if (m_GameState == GameState.Intro)
		{
			// With no animation, the intro ends on the first frame.
			if (m_ShiftAnimation == null || m_ShiftAnimation.Finished())
			{
				if (m_IsAnimationScene)
				{
					Game.Current.LoadScene("MapScene", false);
					// Idle keeps this branch from firing again on the next frame.
					m_GameState = GameState.Idle; //Don't do anything else
				}
				else
				{
					DOTween.Sequence().
						Append(transform.DOMove(m_CameraMainPosition.position, 0.5f)).
						Join(transform.DORotate(m_CameraMainPosition.rotation.eulerAngles, 0.5f));

					// Moves the state to FreeWalk, except in debug mode, where SetDebugMode has
					// already set Idle.
					SetFreeMoveState();
				}
			}
		}

		//End Shift if we have no more customer's
		if (m_GameState == GameState.ShiftClosing && Customers.Count == 0 && Hero.Current.GetActiveTasks().Count == 0)
		{
			// Runs only once, because EndShift moves the state to PostShift.
			EndShift();
		}

		//Register play time if in gameplay
		if (IsInGameplay())
		{
			// Uses scaled time, so pausing stops both play time and the combo timer.
			m_GamePlayTime += Time.deltaTime;

			//Update delivery combo timer
			if (m_DeliveryComboTimer > 0)
			{
				m_DeliveryComboTimer -= Time.deltaTime;
				if (m_DeliveryComboTimer <= 0)
				{
					m_DeliveryComboCount = 0;
				}
			}
		}
	}

	public void PauseGame(bool pause)
	{
		m_GamePaused = pause;
		// A time scale of 0 freezes deltaTime-based timers, while tweens using SetUpdate(true)
		// keep running.
		Time.timeScale = m_GamePaused ? 0 : 1;
	}

	public void SetDebugMode(bool debug)
	{
		m_DebugMode = debug;
		if (m_DebugMode)
		{
			// Hiding the UI, dropping the animation and parking in Idle also turns
			// SetFreeMoveState into a no-op until debug mode is switched off.
			InGameUiCanvas.SetActive(false);
			m_ShiftAnimation = null;
			m_GameState = GameState.Idle;
		}
		else
		{
			InGameUiCanvas.SetActive(true);
			SetFreeMoveState();
		}
	}

	void SelectMouse()
    {
        Mouses = FindObjectsOfType<Mouse>();
        if (Mouses.Length > 0)
        {
            // The integer Random.Range excludes its upper bound: with 3 mice the index is 0, 1 or
            // 2, and only that mouse stays active.
            int random = UnityEngine.Random.Range(0, Mouses.Length);
            for (int i = 0; i < Mouses.Length; i++)
            {
                Mouses[i].gameObject.SetActive(i == random);
            }
        }
    }

	void CreateGameUi()
	{
		InGameUiCanvas = Instantiate((GameObject)Resources.Load("UI/InGameUICanvas"));
        BalloonCanvas = Instantiate((GameObject)Resources.Load("UI/BalloonCanvas"));

        GameObject uiParticleCanvas = Instantiate((GameObject)Resources.Load("UI/UIParticleCanvas"));
        UIParticleLayer = uiParticleCanvas.GetComponent<UIParticleLayer>();
        // The particle camera renders into the particle layer's texture.
        UiParticleCamera.targetTexture = UIParticleLayer.ParticleLayerTexture;
	}

    public GameObject CreateNewBalloon(string prefabPath)
    {
        return Instantiate((GameObject)Resources.Load(prefabPath), BalloonCanvas.transform);
    }

    public OrderBalloon CreateNewOrderBalloon()
    {
        GameObject obj = Instantiate((GameObject)Resources.Load("UI/OrderBalloon"), BalloonCanvas.transform);
        return obj.GetComponent<OrderBalloon>();
    }

	public MessageBalloon CreateNewMessageBalloon()
	{
		// Returns null instead of failing when the balloon canvas is gone.
		if (!BalloonCanvas)
			return null;

		GameObject obj = Instantiate((GameObject)Resources.Load("UI/MessageBalloon"), BalloonCanvas.transform);
		return obj.GetComponent<MessageBalloon>();
	}

	public CompoundBalloon CreateNewCompoundBalloon()
	{
		if (!BalloonCanvas)
			return null;

		GameObject obj = Instantiate((GameObject)Resources.Load("UI/CompoundBalloon"), BalloonCanvas.transform);
		return obj.GetComponent<CompoundBalloon>();
	}

	#region Level State Management

	public void CloseShift()
    {
        // Only a running shift can start closing; Update ends it once customers and hero tasks run
        // out.
        if (m_GameState == GameState.Shift)
        {
	        m_GameState = GameState.ShiftClosing;
			Debug.Log("Shop closed!");        
		}
    }

	public GameState GetGameState()
	{
		return m_GameState;
	}

	public bool IsInGameplay()
	{
		return m_GameState == GameState.Shift || m_GameState == GameState.ShiftClosing;
	}

	public void SetFreeMoveState()
	{
		if (m_DebugMode)
			return;

		// Game.ShowTutorial ignores the request once the tutorial has been seen or its
		// requirements are unmet.
		if (LevelTutorial != String.Empty)
		{
			Game.Current.ShowTutorial(LevelTutorial);
		}

		//Allow free moving?
		SwipeCamera swipeCam = gameObject.GetComponent<SwipeCamera>();
		if (swipeCam)
			swipeCam.AllowFreeMoving = true;

		Game.Current.FadeScreenOut();

		m_GameState = GameState.FreeWalk;
		m_ShiftAnimation = null;

		//Show level bar
		GameUI.Current.ShowLevelBar();

		//Show currency overview (only one layer)
		if (Player.Current.GetPlayerData().LevelsFinished > 0)
		{
			CurrencyOverview.Current.Show(true, true, true);
		}
	}

	public void StartShift()
	{
		// Ignored when a shift is already running or further along.
		if (m_GameState >= GameState.Shift)
			return;

		//Select which event will occur
		if (Player.Current.GetPlayerData().LevelsFinished >= 2)
		{
			// Random events begin only after two finished levels.
			CreateRandomEvent();
			if (LevelEvent)
			{
				GameUI.Current.ShowEventPopup(LevelEvent);
				Game.Current.ShowTutorial("level_event");
			}
		}
        
        // Products are collected and the level balance set before the state becomes Shift.
        ProductManager.CollectAllProducts();
        LevelStats.DetermineLevelBalance();
        
        m_GameState = GameState.Shift;

		GameUI.Current.ShowGamePlayBar();
		CurrencyOverview.Current.Hide();

		GameAnalytics.TrackCustomEvent("level_started", new Dictionary<string, object>() { { "scene", SceneManager.GetActiveScene().name } });

		if (LevelStartSound)
		{
			GetMainAudioSource().PlayOneShot(LevelStartSound);

			if (MusicAudioSource)
			{
				float initialVolume = MusicAudioSource.volume;
				// Ducks the music: it fades to 0 over 1 s, holds for 2 s, then returns to the
				// volume read just before, all on unscaled time.
				DOTween.Sequence().Append(MusicAudioSource.DOFade(0, 1.0f)).AppendInterval(2.0f).Append(MusicAudioSource.DOFade(initialVolume, 1.0f)).SetUpdate(true);
			}
		}
	}

	public void SwitchEditShopMode(bool edit)
	{
        // Only FreeWalk can enter edit mode and only EditShop can leave it; calls in other states
        // do nothing.
        if (edit && m_GameState == GameState.FreeWalk)
        {
	        m_GameState = GameState.EditShop;
	        OpenEditPlacementDialog();
        }

        if (!edit && m_GameState == GameState.EditShop)
        {
	        m_GameState = GameState.FreeWalk;
	        if (EditPlacementDialog)
				EditPlacementDialog.gameObject.SetActive(false);
        }
	}


	public void OpenEditPlacementDialog()
	{
		if (EditPlacementDialog == null)
		{
			// Created on first use and reused afterwards, while OnOpen runs on every opening.
			EditPlacementDialog = Instantiate((GameObject)Resources.Load("UI/EditPlacementDialog")).GetComponent<EditPlacementDialog>();
		}

		EditPlacementDialog.gameObject.SetActive(true);
		EditPlacementDialog.OnOpen();
	}

	public bool GetGamePaused()
	{
		return m_GamePaused;
	}

	#endregion

	#region Animations

	public void CreateAnimation(LevelAnimation animation)
	{
		GameObject animationInstance = Instantiate(animation.gameObject);
		// Update polls this instance's Finished to decide when the intro ends.
		m_ShiftAnimation = animationInstance.GetComponent<LevelAnimation>();

		CurrencyOverview.Current.Hide();
	}

	#endregion

	#region Audio
	public void PlayAudioSample(AudioClip clip, float volume = 1f)
	{
		m_AudioSource.PlayOneShot(clip, volume);
	}

	public AudioSource GetMainAudioSource()
	{
		return m_AudioSource;
	}
	#endregion

    public void CreateRandomEvent()
    {
        // An empty list creates no event and leaves LevelEvent unchanged.
        if (LevelEvents.Length == 0) { return; }

        int index = UnityEngine.Random.Range(0, LevelEvents.Length);
        GameObject lG = Instantiate(LevelEvents[index].gameObject);
        LevelEvent = lG.GetComponent<LevelEvent>();
        LevelEvent.StartEvent();
    }

	#region Camera

	void MoveToCameraPosition()
	{
		//Only move camera in any gameplay scene, in other scene just leave it at it)s position
		if (!IsGameplayScene)
			return;

		// Outside shift and free walk, the camera stays wherever tweens or other scripts put it.
		if (IsInGameplay() || m_GameState == GameState.FreeWalk)
		{
			Transform targetPosition = m_CameraOverwritePosition != null ? m_CameraOverwritePosition : m_CameraMainPosition;

			//Move to center when gameplay or free walking is allowed
			transform.position = Vector3.Lerp(transform.position, targetPosition.position, Time.deltaTime * 4);
			// Lerping by a deltaTime-based factor covers a share of the remaining gap each frame,
			// about 6.7% at 60 fps for position, which gives an ease-out.
			transform.rotation = Quaternion.Lerp(transform.rotation, targetPosition.rotation, Time.deltaTime * 3);
		}
	}

	/// <summary>
	/// Allow temporarily overwriting the position of the camera, for example to zoom in on a specific location, or when earning rewards
	/// </summary>
	/// <param name="target"></param>
	public void MoveCameraTo(Transform target)
	{
		m_CameraOverwritePosition = target;
	}

	public void RemoveCameraOverwritePosition(bool checkForNextPosition = true)
	{
		//Check if we have a work task coming up that allows us to go back to zoomed in position, if so don't remove it yet
		if (checkForNextPosition)
		{
			Task nextTask = Hero.Current.GetNextPendingTask();
			// Keeps the zoom when the hero's next task is a walk-then-work within 2 units of the
			// hero and the work object provides a zoom location.
			if (nextTask != null && nextTask.IsWorkWithWalkTask())
			{
				WalkToTask walkToTask = (WalkToTask)nextTask;
				if (Vector3.Distance(walkToTask.GetDestination(), Hero.Current.transform.position) < 2.0f)
				{
					WorkTask activeTask = Hero.Current.GetActiveTaskOfType<WorkTask>();
					WorkTask workTask = (WorkTask)walkToTask.GetFirstChild();

					ICameraZoom selectableTarget = workTask.GetWorkObject() as ICameraZoom;
					if (selectableTarget != null)
					{
						if (selectableTarget.GetCameraZoomLocation())
						{
							MoveCameraTo(selectableTarget.GetCameraZoomLocation());
							return;
						}
					}
				}
			}
		}

		// The camera then returns to the current main target, which may be the side location.
		m_CameraOverwritePosition = null;
	}

    public bool IsCameraOnMainLocation()
    {
	    // False after MoveCameraToSideLocation until MoveCameraToMainLocation restores the main
	    // position.
	    return m_CameraOverwritePosition == null && m_CameraMainPosition == MainCameraPosition;
    }

	public void MoveCameraToMainLocation()
	{
		m_CameraMainPosition = MainCameraPosition;
	}

	public void MoveCameraToSideLocation()
	{
		// Without a configured side position, the target stays unchanged.
		if (SideLocationCameraPosition)
			m_CameraMainPosition = SideLocationCameraPosition;
	}

	public Transform GetCameraTargetLocation()
	{
		return m_CameraMainPosition;
	}

	#endregion




	public void EndShift()
    {
	    // Leaving ShiftClosing here stops Update from calling EndShift again.
	    m_GameState = GameState.PostShift;
		GameUI.Current.HideGamePlayBar();
		Instantiate(Resources.Load<GameObject>("UI/ScoreDialog"));

	    //Show currency overview
	    CurrencyOverview.Current.Show(true, true, false);

	    if (LevelEndSound)
	    {
		    GetMainAudioSource().PlayOneShot(LevelEndSound);

		    if (MusicAudioSource)
		    {
			    float initialVolume = MusicAudioSource.volume;
			    DOTween.Sequence().Append(MusicAudioSource.DOFade(0, 1.0f)).AppendInterval(2.0f).Append(MusicAudioSource.DOFade(initialVolume, 1.0f)).SetUpdate(true);
		    }
	    }
    }


	public bool IsProductChoiceUIOpen()
	{
		return EditPlacementDialog != null && EditPlacementDialog.gameObject.activeSelf;
	}

    public void OnCheckout(Customer customer)
    {
        m_CheckoutComboCount++;

        // The first checkout only sets the count to 1 and scores nothing; bonuses start from the
        // second.
        if(m_CheckoutComboCount > 1)
        {
            string comboName = "Cool!";
            switch (m_CheckoutComboCount)
            {
                case 2: comboName = "Cool!"; break;
                case 3: comboName = "Stunning!"; break;
                case 4: comboName = "Amazing!"; break;
                case 5: comboName = "FABULOUS!!"; break;
                default:comboName = "FABULICIOUS!"; break;
            }

            // The bonus is (count - 1) * ComboScore. The third checkout shows "Stunning!" for 2 *
            // ComboScore, with its floater 0.6 units above the customer's overhead point.
            StartCoroutine(LevelStats.AddScoreWithFloaterDelayed(comboName, (m_CheckoutComboCount - 1) * LevelStats.ComboScore,m_CheckoutComboCount-1,
                customer.GetOverheadPosition() + new Vector3(0.0f, 0.2f, 0.0f)*m_CheckoutComboCount, 0.5f));

            Game.Current.ShowTutorial("checkout_combo");
        }
    }

    public int GetCheckoutComboCount()
    {
        return m_CheckoutComboCount;
    }

    public void ResetCheckoutCombo()
    {
        m_CheckoutComboCount = 0;
    }

	public void ApplyShiftStartUpgradeEffects()
	{
		PlacementItem[] items = FindObjectsOfType<PlacementItem>();
		foreach (PlacementItem placementItem in items)
		{
			// Looks up effects by each item's game object name and activates only those with Level
			// range.
			List<UpgradeEffect> upgradeEffects = UpgradeEffectDatabase.GetDatabase().GetUpgradeEffectsForProduct(placementItem.gameObject.name);
			foreach (UpgradeEffect upgradeEffect in upgradeEffects)
			{
				if (upgradeEffect.Range == UpgradeEffect.EffectRange.Level)
				{
					upgradeEffect.Activate();
				}
			}
		}
	}

	public void ApplyGlobalUpgradeEffects()
	{
		// Called from Start; activates only Global-range effects for each name stored in the
		// player's data.
		foreach (string placementItemName in Player.Current.GetPlayerData().GlobalUpgradeEffects)
		{
			List<UpgradeEffect> upgradeEffects = UpgradeEffectDatabase.GetDatabase().GetUpgradeEffectsForProduct(placementItemName);
			foreach (UpgradeEffect upgradeEffect in upgradeEffects)
			{
				if (upgradeEffect.Range == UpgradeEffect.EffectRange.Global)
				{
					upgradeEffect.Activate();
				}
			}
		}
	}
}
