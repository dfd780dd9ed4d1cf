/*
 * Runs the in-level HUD as a singleton set in Awake. It swaps the level bar and the gameplay bar
 * by tweening them on and off screen, and it copies the level's live stats into the score bar and
 * counters every frame. It pools score coins and text floaters. It also builds delivery truck
 * slots and a buy popup from the player's truck count and pending orders, and rates the shop in
 * stars from the average difficulty of placed items. Button handlers cover pause, camera location,
 * edit-shop mode and event popups.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class GameUI : MonoBehaviour
{
    /// <summary>
    /// Other code reaches the HUD through this. Awake sets it to the latest instance.
    /// </summary>
    public static GameUI Current;

    public RectTransform LevelUI;
    public GameObject LevelUIGameEditBar;
    public RectTransform GamePlayBar;
    public GameObject StartShiftButton;
    public GameObject EditShopButton;
    public GameObject DoneEditShopButton;
    public GameObject ScoreFloaterPrefab;
    public GameObject TextFloaterPrefab;
    public ScoreBar ScoreBar;
    public GameObject SideLocationButton;
    public GameObject MainLocationButton;
    public Text ScoreNumberText;
    public Text CustomerNumberText;
    public Image MouseImage;
    public GameObject StockIndicatorParent;
    public Text LevelNameText;
    public GameObject StarContainer;
    public Image[] StarImages;
    public GameObject CustomerCountIcon;

    public DeliveryTruckButton DeliveryTruckTemplate;
    public DeliveryTruckItemPopup DeliveryItemPopup;
    public Image DeliveryTrucksBox;

    public AudioClip NoDeliveryTrucksSound;

    public RectTransform BuyDeliveryTruckPopup;
    public Text DeliveryTruckPrice;

    public GameObject PauseScreen;
    public GameObject PauseScreenMapButton;

    public GameObject BackButton;
    public Button PlayButton;
    public Text TapToContinue;

    public LevelEventPopup EventPopup;

    [Header("Assets")]
    public Sprite EmptyStarSprite;
    public Sprite FullStarSprite;

    /// <summary>
    /// True between OnEditShopClick and OnDoneEditShopClick. OnStartShiftClick reads it so it can
    /// leave edit mode before the shift starts.
    /// </summary>
    private bool m_EditShopMode;
    private RectTransform m_RectTransform;

    //Score coin pool
    private List<ScoreCoin> m_ScoreCoins = new List<ScoreCoin>();
    private List<TextFloater> m_TextFloaters = new List<TextFloater>();
    /// <summary>
    /// Truck slot buttons. Slot 0 is the scene's template, added in Start, and every later slot is
    /// a clone of it.
    /// </summary>
    private List<DeliveryTruckButton> m_DeliveryTrucks = new List<DeliveryTruckButton>();

    //--------------------Functions--------------------//

    private void Awake ()
    {
        // Set in Awake so the singleton is ready before any Start method that uses Current.
        Current = this;

        m_RectTransform = GetComponent<RectTransform>();
    }

    // Use this for initialization
    void Start ()
    {
        StartShiftButton.SetActive(false);
        DoneEditShopButton.SetActive(false);
        EditShopButton.SetActive(false);
        SideLocationButton.SetActive(false);
        MainLocationButton.SetActive(false);
        StockIndicatorParent.SetActive(false);

        DeliveryItemPopup.gameObject.SetActive(false);
        BuyDeliveryTruckPopup.gameObject.SetActive(false);

        PauseScreen.SetActive(false);

        TapToContinue.gameObject.SetActive(false);

        MouseImage.gameObject.SetActive(false);

        // The template counts as the first slot, so SetDeliveryTruckStates only creates slots
        // beyond it.
        m_DeliveryTrucks.Add(DeliveryTruckTemplate);

        //Data for first level cant be null, sets back and map button to inactive
        if (Player.Current.GetPlayerData().LevelsFinished <= 1)
        {
            BackButton.SetActive(false);
            PauseScreenMapButton.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Redrawn every frame. The customer counter shows how many customers are still to come,
        // for example 12 to spawn minus 5 spawned shows 7.
        ScoreBar.SetScore(Level.LevelStats.DisplayScore);

        ScoreNumberText.text = Level.LevelStats.DisplayProfit.ToString();

        CustomerNumberText.text = (Level.LevelStats.CustomersToSpawn - Level.LevelStats.CustomersSpawned).ToString();
    }

    //Create a coin particle
    public void CreateScoreFloater(string text, int score, int profit, Vector3 position)
    {
        // Looks for an inactive coin to reuse. Because the loop never breaks, it takes the last
        // inactive coin it finds. A new coin is created and pooled only when none is free.
        ScoreCoin scoreCoin = null;

        foreach (ScoreCoin item in m_ScoreCoins)
        {
            if (item.IsActive() == false)
            {
                scoreCoin = item;
            }
        }

        if (scoreCoin == null)
        {
            GameObject newScoreCoin = GameObject.Instantiate(ScoreFloaterPrefab, position, Quaternion.identity);
            scoreCoin = newScoreCoin.GetComponent<ScoreCoin>();
            m_ScoreCoins.Add(scoreCoin);
        }

        // The coin flies in world space from the given position to the top of the score bar. The
        // text floater is placed from the screen point of that same position.
        scoreCoin.Jump(score, profit, position, GetScoreBarTopPosition());

        //Create text coin that shows profit
        CreateTextFloater(text, profit, Level.Current.MainCamera.WorldToScreenPoint(position));
    }

    public void CreateTextFloater(string text, int profit, Vector2 screenPosition)
    {
        // Reactivates the first inactive floater it finds. If none is inactive, a new one is
        // created under this canvas and added to the pool.
        TextFloater textFloater = null;

        foreach (TextFloater item in m_TextFloaters)
        {
            if (item.gameObject.activeSelf == false)
            {
                textFloater = item;
                textFloater.gameObject.SetActive(true);
                break;
            }
        }

        Vector2 localScreenPosition;
        // A null camera makes Unity treat the rectangle as part of a screen-space overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_RectTransform, screenPosition, null, out localScreenPosition);

        if (textFloater == null)
        {
            GameObject newTextFloater = Instantiate(TextFloaterPrefab, localScreenPosition, Quaternion.identity, m_RectTransform);
            textFloater = newTextFloater.GetComponent<TextFloater>();
            m_TextFloaters.Add(textFloater);
        }

        // The floater is aimed 400 units above the converted point.
        textFloater.ShowFloater(text, profit, localScreenPosition + new Vector2(0f, 400f));
    }

    //Get the world position of score bar's top
    public Vector3 GetScoreBarTopPosition()
    {
        // Takes the mask's point at x equal to its width into world space, then passes that result
        // as a screen point with the UI particle camera. The call returns the matching point on
        // the mask's plane.
        Vector3 localPos = ScoreBar.ScoreBarMaskRect.TransformPoint(ScoreBar.ScoreBarMaskRect.sizeDelta.x, 0, 0);

        Vector3 worldPos;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(ScoreBar.ScoreBarMaskRect, localPos, Level.Current.UiParticleCamera, out worldPos);

        return worldPos;
    }

    public void ShowLevelBar()
    {
        // isGameplay and isEditable decide which parts of the level bar appear. If neither holds,
        // the edit bar is hidden and the name, customer count and stars are left as they are.
        bool isGameplay = Level.Current.IsGameplayScene;
        bool isEditable = Level.Current.ProductManager.HasProductPlacements();

        //Enable start button and customer count skull only on gameplay scene
        StartShiftButton.SetActive(isGameplay);
        
        //The player has to finish the first level to see the edit shop button
        EditShopButton.SetActive(isEditable && Player.Current.GetPlayerData().LevelsFinished > 0);

        StarContainer.SetActive(Level.Current.IsGameplayScene);
        CustomerCountIcon.SetActive(isGameplay);

        //We will show delivery boxes only after level 1
        DeliveryTrucksBox.gameObject.SetActive(Player.Current.GetPlayerData().LevelsFinished > 0);

        if (isEditable == false && isGameplay == false)
        {
            LevelUIGameEditBar.SetActive(false);
        }
        else
        {
            LevelNameText.text = Level.Current.LevelName.ToUpper();

            CustomerCountIcon.GetComponentInChildren<Text>(true).text = Level.LevelStats.CustomersToSpawn.ToString();

            SetStars();
        }

        if (isEditable && Player.Current.GetPlayerData().LevelsFinished > 0)
        {
            SetDeliveryTruckStates();
        }

        // Both bars use SetUpdate(true), so they move even while paused. The gameplay bar drops to
        // -200 while the level bar rises to 0, and the edit-shop tutorial is offered only after
        // that one-second rise.
        GamePlayBar.DOAnchorPosY(-200f, 1f).SetUpdate(true);

        Sequence sequence = DOTween.Sequence();

        sequence.Append(LevelUI.DOAnchorPosY(0, 1f)).AppendCallback(()=> 
        {
            if (isEditable && Level.Current.IsGameplayScene)
            {
                Game.Current.ShowTutorial("edit_shop", EditShopButton.GetComponentInChildren<Button>());
            }
        }).SetUpdate(true);

        // The edit button's first child shows only while the active scene still has unpacked
        // products. OnDoneEditShopClick refreshes it the same way.
        EditShopButton.transform.GetChild(0).gameObject.SetActive(Player.Current.HasUnpackedProductsInScene(SceneManager.GetActiveScene().name));
    }

    public void SetDeliveryTruckStates()
    {
        //Find the max trucks that we can show on the UI
        int maxTrucks = Player.Current.GetPlayerData().DeliveryTruckCount < 3 ? Player.Current.GetPlayerData().DeliveryTruckCount + 1 : 3;

        //Create new truck objects from waiting orders
        for (int i = m_DeliveryTrucks.Count; i < maxTrucks; i++)
        {
            m_DeliveryTrucks.Add(Instantiate(DeliveryTruckTemplate.gameObject, DeliveryTruckTemplate.transform.parent).GetComponent<DeliveryTruckButton>());
        }

        List<PendingOrder> orders = Player.Current.GetPendingOrders();

        // index advances only for orders whose delivery time is still in the future. Each such
        // order takes the next slot in list order.
        int index = 0;

        //Sets all trucks to empty state
        foreach (DeliveryTruckButton item in m_DeliveryTrucks)
        {
            item.EmptyTruck();
        }

        //Set the waiting orders to trucks
        foreach (PendingOrder item in orders)
        {
            if(item.DeliveryTime > Game.Current.GetUnixTime())
            {
                m_DeliveryTrucks[index].SetOrder(item);

                index++;
            }
        }

        if(Player.Current.GetPlayerData().DeliveryTruckCount < 3)
        {
            // Set after the orders, so with fewer than 3 trucks the last slot always ends in the
            // buy-new-truck state.
            m_DeliveryTrucks[m_DeliveryTrucks.Count - 1].SetNewTruckState();
        }
    }

    public void BlinkDeliveryTruckBox()
    {
        // Opens the buy popup, or the item panel when 3 trucks are owned. The box then fades out
        // and in three times at 0.1 s per step, 0.6 s in all, on scaled time.
        OpenBuyDeliveryTruckPopup();

        Sequence sequence = DOTween.Sequence();

        sequence.Append(DeliveryTrucksBox.DOFade(0, 0.1f))
            .Append(DeliveryTrucksBox.DOFade(1, 0.1f))
            .Append(DeliveryTrucksBox.DOFade(0, 0.1f))
            .Append(DeliveryTrucksBox.DOFade(1, 0.1f))
            .Append(DeliveryTrucksBox.DOFade(0, 0.1f))
            .Append(DeliveryTrucksBox.DOFade(1, 0.1f));

        Level.Current.PlayAudioSample(NoDeliveryTrucksSound);
    }

    public void OnPlamentItemChange()
    {
        // Refreshes the customer count and stars after placed items change.
        CustomerCountIcon.GetComponentInChildren<Text>(true).text = Level.LevelStats.CustomersToSpawn.ToString();
        SetStars();
    }

    private void SetStars()
    {
        if (Level.Current.IsGameplayScene == false)
            return;

        // Averages the difficulty of each filled spot with difficulty 0 or more, rounds it, and
        // fills that many of the five stars. For example, difficulties 2, 3 and 3 average 2.67,
        // which rounds to 3 full stars. With no such items every star is empty. StarImages needs
        // at least five entries.
        int totalDifficulty = 0;
        int starItemCount = 0;

        //Get the average item difficulty
        foreach (Placement placement in Level.Current.ProductManager.GetAllProductPlacements())
        {
            foreach (PlacementSpot spot in placement.PlacementSpots)
            {
                if (spot.Item && spot.Item.Difficulty >= 0)
                {
                    starItemCount += 1;
                    totalDifficulty += spot.Item.Difficulty;
                }
            }
        }

        int starCount = 0;

        if(starItemCount > 0)
        {
            starCount = Mathf.RoundToInt((float)totalDifficulty / starItemCount);
        }
        
        //Sets the star visual according to result
        for (int i = 0; i < 5; i++)
        {
            if (i < starCount)
            {
                StarImages[i].sprite = FullStarSprite;
            }
            else
            {
                StarImages[i].sprite = EmptyStarSprite;
            }
        }
    }

    public void ShowGamePlayBar()
    {
        // The side location button appears only when the level has both a side camera position and
        // restockers.
        if (Level.Current.SideLocationCameraPosition && Level.Current.ProductManager.HasRestockers())
        {
            SideLocationButton.SetActive(true);
        }

        StockIndicatorParent.SetActive(true);
        // Reverses ShowLevelBar: the gameplay bar rises to 0 and the level bar drops to -300, both
        // independent of time scale.
        GamePlayBar.DOAnchorPosY(0f, 1f).SetUpdate(true);
        LevelUI.DOAnchorPosY(-300f, 1f).SetUpdate(true);

        DeliveryItemPopup.Close();
        CloseBuyDeliveryTruckPopup();

    }

    public void HideGamePlayBar()
    {
        if (GamePlayBar)
        {
            // The Unity null check skips destroyed bars. Unlike the other bar tweens, this one
            // follows the time scale.
            GamePlayBar.DOAnchorPosY(-200f, 1f);
        }
    }

    #region Button Events

    public void OnStartShiftClick()
    {
        //If player clicked when in edit shop mode disable in edit shop mode
        if (m_EditShopMode)
        {
            // Ends edit mode first, so the level is switched back before the shift begins.
            OnDoneEditShopClick();
        }

        Level.Current.StartShift();
    }

    public void OnPauseClick()
    {
        // A time scale of 0 stops scaled time. OnContinueClick and GoToMapScene set it back to 1,
        // so the map scene does not load frozen.
        Time.timeScale = 0;
        PauseScreen.SetActive(true);
    }

    public void OnContinueClick()
    {
        Time.timeScale = 1;
        PauseScreen.SetActive(false);
    }

    public void GoToMapScene()
    {
        Time.timeScale = 1;
        Game.Current.LoadScene("MapScene", true);
    }

    public void OnSideLocationClick()
    {
        // Moves only if the camera isn't already aimed there, then swaps which of the two location
        // buttons shows. OnMainLocationClick mirrors this.
        if (Level.Current.GetCameraTargetLocation() != Level.Current.SideLocationCameraPosition)
        {
            Level.Current.MoveCameraToSideLocation();
            MainLocationButton.SetActive(true);
            SideLocationButton.SetActive(false);
        }
    }

    public void OnMainLocationClick()
    {
        if (Level.Current.GetCameraTargetLocation() != Level.Current.MainCameraPosition)
        {
            Level.Current.MoveCameraToMainLocation();
            MainLocationButton.SetActive(false);
            SideLocationButton.SetActive(true);
        }
    }

    public void OnEditShopClick()
    {
        Level.Current.SwitchEditShopMode(true);

        EditShopButton.SetActive(false);
        DoneEditShopButton.SetActive(true);

        // Checked by OnStartShiftClick.
        m_EditShopMode = true;
    }

    public void OnDoneEditShopClick()
    {
        Level.Current.SwitchEditShopMode(false);

        EditShopButton.SetActive(true);
        DoneEditShopButton.SetActive(false);

        m_EditShopMode = false;


        Sequence sequence = DOTween.Sequence();

        //Assign free walking after camera move is done
        sequence.AppendInterval(0.1f).AppendCallback(()=> 
        {
            Hero.Current.AllowFreeWalking = true;
        });

        EditShopButton.transform.GetChild(0).gameObject.SetActive(Player.Current.HasUnpackedProductsInScene(SceneManager.GetActiveScene().name));
    }

    public void ShowMouse() 
    {
        // Runs only while the mouse image is hidden. The image starts at y -100 and slides up to
        // 43 over 0.5 s, and later calls do nothing.
        if (!MouseImage.gameObject.activeSelf)
        {
            MouseImage.gameObject.SetActive(true);
            MouseImage.rectTransform.localPosition = new Vector3(0, -100f, 0);

            MouseImage.rectTransform.DOLocalMoveY(43f, 0.5f);
        }
    }

    #region Delivery Truck
    public void OpenBuyDeliveryTruckPopup()
    {
        //Open buy delivery truck popup if player has no trucks
        if(Player.Current.GetPlayerData().DeliveryTruckCount < 3)
        {
            BuyDeliveryTruckPopup.gameObject.SetActive(true);
            DeliveryItemPopup.Close();

            BuyDeliveryTruckPopup.transform.position = m_DeliveryTrucks[m_DeliveryTrucks.Count - 1].transform.position + new Vector3(0, 40f, 0);
            BuyDeliveryTruckPopup.localScale = Vector3.zero;
            BuyDeliveryTruckPopup.DOScale(1f, 0.3f).SetEase(Ease.OutBounce);
            DeliveryTruckPrice.text = Player.Current.GetDeliveryTruckPrice().ToString();

        }
        //Delivery panel if the player has already a truck
        else
        {
            DeliveryItemPopup.gameObject.SetActive(true);
            DeliveryItemPopup.Open(m_DeliveryTrucks[0]);
        }
    }

    public void CloseBuyDeliveryTruckPopup()
    {
        // Only shrinks the popup to scale 0; its object stays active.
        BuyDeliveryTruckPopup.DOScale(0f, 0.3f);
    }
    public void OnBuyDeliveryTruckClick()
    {
        // Needs diamonds at least equal to the price, or nothing happens. The count is raised
        // before the slots are rebuilt, so going from 1 to 2 trucks turns 2 slots into 3.
        if(Player.Current.GetDiamonds(false) >= Player.Current.GetDeliveryTruckPrice())
        {
            Player.Current.ReduceDiamond(Player.Current.GetDeliveryTruckPrice(), "purchase_truck");

            //Add a truck to player data
            Player.Current.GetPlayerData().DeliveryTruckCount++;

            SetDeliveryTruckStates();
            CloseBuyDeliveryTruckPopup();
        }
    }
    #endregion

    public void ShowTapToContinue()
    {
        TapToContinue.gameObject.SetActive(true);
    }

    public void HideTapToContinue()
    {
        TapToContinue.gameObject.SetActive(false);
    }

    public void ShowEventPopup(LevelEvent levelEvent)
    {
        // Activated before Show because the popup turns itself off at the end of its sequence.
        EventPopup.gameObject.SetActive(true);
        EventPopup.Show(levelEvent);
    }

    #endregion
}
