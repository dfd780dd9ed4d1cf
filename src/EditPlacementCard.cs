/*
 * Drives one item card in the placement editor. SetItem reads the player's purchase and order
 * state for the item, picks which overlay is visible (purchase, level lock, delivery or use), and
 * SetIcons fills in the feature icons. OnCardClick routes clicks through the flags m_Purchased,
 * m_Pending, m_Unpacking and m_Selected. Buying starts a delivery order, Update counts it down
 * each frame and switches the card to unpacking when it runs out, and unpacking finishes the order
 * and passes the item to EditDialog.PlaceItem. While an order is pending, the speed-up panel
 * offers a diamond or rewarded-ad shortcut that shortens it through Player.Current.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class EditPlacementCard : MonoBehaviour
{
    //Components
    public Image            ItemImage;
    public Image            LightRays;
    public float            LightRayRotationSpeed = -5;
    public EditPlacementDialog EditDialog;
    public Text             NameText;
    public Image[]          Stars;
    public Button           UseButton;
    public Button           BuyButton;
    public Button           UnpackButton;
    public Text             BuyButtonText;
    public Text             DeliveryTimeText;
    public GameObject       PurchaseUI;
    public GameObject       DeliveryUI;
    public GameObject       SpeedUpUI;
    public RectTransform    IconsUI;
    public GameObject       LevelRequiredUI;
    public Text             LevelRequiredText;
    public Text             DeliveryTimeLeftText;
    public RectTransform    DeliveryBox;
    public Image            DeliveryBoxIcon;
    public Button           AdButton;
    public Text             AdButtonAvailableText;
    public Text             AdButtonUnavailableText;
    public Text             DiamondAmountText;
    public Button           DiamondSpeedUpButton;
    
    [Header("Icons")] 
    public GameObject               RestockIcon;
    public GameObject               TimerIcon;
    public GameObject               GestureIcon;
    public GameObject               CompoundIcon;
    public GameObject               DemandIcon;
    public RectTransform            PriceTag;
    
    [Header("Assets")] 
    public Sprite                   DefaultSprite;
    public Sprite                   SelectedSprite;
    public Sprite                   FullStarSprite;
    public Sprite                   EmptyStarSprite;
    public RectTransform            AdLoader;
    
    //Data
    private PlacementItem           m_Item;
    /// <summary>
    /// The order is fetched in SetItem when one is already pending, or created in OnBuyClick.
    /// Update and HandleAdShowResult read its LastAdWatched to drive the ad cooldown.
    /// </summary>
    private PendingOrder            m_Order;
    private bool                    m_Selected;  
    private bool                    m_Purchased;
    private bool                    m_Pending;
    /// <summary>
    /// Set once a pending order's time runs out and cleared by OnUnpackClick. While it is true, a
    /// click on the card unpacks the item instead of placing it.
    /// </summary>
    private bool                    m_Unpacking;
    /// <summary>
    /// Refreshed only while m_Pending is true, so it holds the last polled value. The speed-up cost
    /// and the diamond reduction both read this cached value.
    /// </summary>
    private long                    m_RemainingDeliveryTime;
    /// <summary>
    /// Computed when the speed-up panel opens, so the diamond purchase charges the price shown at
    /// that moment, not a value recomputed at click time.
    /// </summary>
    private int                     m_DiamondCost;


    public void Update()
    {
        // The rays spin only on unselected cards, so the selected card's rays stay still.
        if(!m_Selected)
            LightRays.transform.Rotate(new Vector3(0,0,LightRayRotationSpeed*Time.deltaTime));

        if (m_Pending)
        {
            m_RemainingDeliveryTime = Player.Current.GetOrderPendingTimeMS(m_Item);
            DeliveryTimeLeftText.text = GHHelper.GetTimeString(m_RemainingDeliveryTime);

            // The check is strictly below zero, so at exactly 0 ms the card stays pending for
            // another frame.
            if (m_RemainingDeliveryTime < 0)
            {
                m_Unpacking = true;
                m_Pending = false;
                
                HideDeliveryOverlay();
                UnpackButton.gameObject.SetActive(true);
                UnpackButton.transform.DOPunchScale(new Vector3(0.2f,0.2f,0.2f),0.5f,10);
                GameUI.Current.SetDeliveryTruckStates();
            }

            if (SpeedUpUI.activeInHierarchy)
            {
                if (AdLoader.gameObject.activeSelf)
                {
                    AdLoader.Rotate(0,0,-400*Time.deltaTime);
                }
                
                // Remaining ad cooldown is the full cooldown in milliseconds minus the time since
                // the last ad. For example, a 30-minute cooldown is 1,800,000; with 1,000,000
                // elapsed, 800,000 remain. At zero or below, the ad unlocks.
                long remainingDeliveryAdCooldown = GameValues.DeliveryAdCooldownInMinutes * 60000 - (Game.Current.GetUnixTime() - m_Order.LastAdWatched);
                AdButtonUnavailableText.text = "Next ad available\n" + GHHelper.GetTimeString(remainingDeliveryAdCooldown);
                
                if (remainingDeliveryAdCooldown <= 0)
                {
                    AdButton.interactable = true;
                    AdButtonAvailableText.gameObject.SetActive(true);
                    AdButtonUnavailableText.gameObject.SetActive(false);

                    // If a single ad's time cut would cover the rest of the delivery, the label
                    // reads Finish. Otherwise it shows the amount of time the ad removes.
                    if (m_RemainingDeliveryTime < GameValues.DeliveryAdTimeCutInMinutes * 60000)
                    {
                        AdButtonAvailableText.text = "Finish\nWatch ad";
                    }
                    else
                    {
                        AdButtonAvailableText.text = "-" + GHHelper.GetTimeString(GameValues.DeliveryAdTimeCutInMinutes*60000) + "\nWatch ad";
                    }
                }
                else
                {
                    AdButton.interactable = false;
                    AdButtonAvailableText.gameObject.SetActive(false);
                    AdButtonUnavailableText.gameObject.SetActive(true);
                }
            }
        }




    }
    public void SetItem(PlacementItem item)
    {
        m_Item = item;
        ItemImage.sprite                = item.GetStoreProductIcon();
        DeliveryBoxIcon.sprite          = item.GetStoreProductIcon();
        NameText.text                   = item.Title;
        BuyButtonText.text              = item.GetPrice().ToString();
        DeliveryTimeText.text           = item.GetDeliveryTimeHours().ToString() + "h";
        UnpackButton.gameObject.SetActive(false);
        DeliveryBox.gameObject.SetActive(true);

        // The loop indexes Stars[0..4], so the array needs at least five entries. With Difficulty
        // 3, stars 0 to 2 are full and stars 3 and 4 are empty. All stars are hidden for a
        // negative difficulty or outside a gameplay scene.
        for (int i = 0; i < 5; i++)
        {
            if (item.Difficulty < 0 || !Level.Current.IsGameplayScene)
            {
                Stars[i].gameObject.SetActive(false);
            }
            else
            {
                Stars[i].gameObject.SetActive(true);
                if (i < item.Difficulty)
                {
                    Stars[i].sprite = FullStarSprite;
                }
                else
                {
                    Stars[i].sprite = EmptyStarSprite;
                }
            }
        }
        
        m_Purchased = Player.Current.HasPurchasedProduct(item);
        m_Pending   = Player.Current.IsOrderPending(item);

        // An item with no price and no delivery time counts as owned even if the player never
        // bought it, so it gets the Use button and no purchase overlay.
        if (item.PurchasePrice == 0 && item.DeliveryTimeHours == 0)
        {
            m_Purchased = true;
        }

        // These two overlays are mutually exclusive for unbought items: the buy UI shows when the
        // player's level is high enough, and the level lock shows otherwise.
        PurchaseUI.SetActive(!m_Purchased && !(item.PlayerLevelRequired > Player.Current.GetPlayerLevel()));
        LevelRequiredUI.SetActive(!m_Purchased && item.PlayerLevelRequired > Player.Current.GetPlayerLevel());
        LevelRequiredText.text = item.PlayerLevelRequired.ToString();
        UseButton.gameObject.SetActive(m_Purchased && !m_Pending && !m_Selected);
        
        // A pending order starts with the delivery box at its full 1.5 scale and the item image
        // collapsed to zero. This is the same end state that the purchase tween in OnBuyClick
        // produces.
        if (m_Pending)
        {
            IconsUI.gameObject.SetActive(false);
            m_Order             = Player.Current.GetPendingOrder(item);
            DeliveryUI.SetActive(true);
            DeliveryBox.localScale = new Vector3(1.5f,1.5f,1.5f);
            ItemImage.rectTransform.localScale = new Vector3(0,0,0);
        }
        else
        {      
            IconsUI.gameObject.SetActive(true);
            HideDeliveryOverlay();
            DeliveryBox.localScale = new Vector3(0,0,0);
            ItemImage.rectTransform.localScale = new Vector3(1,1,1);

            
        }
        
        // The speed-up panel always starts closed and only opens through OnSpeedUpClick.
        SpeedUpUI.SetActive(false);
        SetIcons();
    }
    private void SetIcons()
    {
        RestockIcon.SetActive(false);
        // The restock icon appears if any child ComponentButton uses stock; the loop stops at the
        // first match.
        ComponentButton[] buttons = m_Item.GetComponentsInChildren<ComponentButton>();
        foreach (var cb in buttons)
        {
            if (cb.UseStock)
            {
                RestockIcon.SetActive(true);
                break;
            }
        }
           
        TimerIcon.SetActive(false);

        GestureProduct gestureProduct = m_Item.GetComponentInChildren<GestureProduct>();
        // This relies on Unity's implicit object-to-bool conversion, so the icon is active only
        // when such a child component exists.
        GestureIcon.SetActive(gestureProduct);
        
        CompoundGroup compoundGroup = m_Item.GetComponentInChildren<CompoundGroup>();
        CompoundIcon.SetActive(compoundGroup);

        List<UpgradeEffect> demandEffect = UpgradeEffectDatabase.GetDatabase().GetUpgradeEffectsForProduct(m_Item.name);
        
        DemandIcon.SetActive(false);
        // Every DemandEffect writes the same label, so when there are several, the last one in the
        // list sets the number shown. The exact type comparison ignores subclasses of
        // DemandEffect.
        foreach (var effect in demandEffect)
        {
            if (effect.GetType() == typeof(DemandEffect))
            {
                DemandIcon.SetActive(true);
                DemandIcon.GetComponentInChildren<Text>().text = ((DemandEffect) effect).Demand.ToString();
            }
        }

        ProductOutput output = m_Item.GetComponentInChildren<ProductOutput>();

        // The price tag shows the Value of the first output product only, placed at the item's own
        // PriceTagOffset.
        if (output && output.GetOutputProducts().Count > 0)
        {
            PriceTag.gameObject.SetActive(true);
            PriceTag.anchoredPosition = m_Item.PriceTagOffset;
            
            int price = output.GetOutputProducts()[0].Value;
            PriceTag.gameObject.GetComponentInChildren<Text>().text = "$" + price;
        }
        else
        {
            PriceTag.gameObject.SetActive(false);
        }
    }
    public PlacementItem GetItem()
    {
        return m_Item;
    }
    /// <summary>
    /// A level-locked unbought item shows a tutorial instead of buying. A pending item opens the
    /// speed-up panel. An owned, idle and unselected item is placed. An item whose delivery has
    /// arrived is unpacked.
    /// </summary>
    public void OnCardClick()
    {
        if (!m_Purchased)
        {
            if (m_Item.PlayerLevelRequired <= Player.Current.GetPlayerLevel())
            {
                OnBuyClick();
            }
            else
            {
                Game.Current.ShowTutorial("level_required");
            }
            return;
        }

        if (m_Purchased && m_Pending)
        {
            OnSpeedUpClick();
        }
        
        if (!m_Selected && m_Purchased && !m_Pending && !m_Unpacking)
        {
            OnUseClick();
            return;
        }
        
        if(m_Unpacking)
            OnUnpackClick();
    }
    
    public void OnUnpackClick()
    {
        // The tween shrinks the delivery box, hides the overlay, then bounces the item image back
        // to full size. The state changes below run immediately and do not wait for the animation.
        Sequence sequence = DOTween.Sequence();
        
        sequence.Append(DeliveryBox.DOScale(0,.3f));
        sequence.AppendCallback(HideDeliveryOverlay);
        sequence.Append(ItemImage.rectTransform.DOScale(1,0.5f).SetEase(Ease.OutBounce));
        
        m_Unpacking = false;
        UnpackButton.gameObject.SetActive(false);
        IconsUI.gameObject.SetActive(true);
        UseButton.gameObject.SetActive(true);
        // The order is finished before the dialog updates its buttons and places the item, so both
        // see the order as no longer pending.
        Player.Current.FinishOrder(m_Item);
        Level.Current.EditPlacementDialog.SetButtonUnpackStates();
        EditDialog.PlaceItem(m_Item, this);
    }
    public void OnUseClick()
    {
        EditDialog.PlaceItem(m_Item, this);
    }
    public void OnBuyClick()
    {
        // The coin check comes before the truck check. Without enough coins, the buy-coins dialog
        // opens and no order is created.
        if (Player.Current.GetCoins() >= m_Item.GetPrice())
        {
            if (Player.Current.HasTruckAvailable())
            {
                // The order and the coin deduction happen together here, and the card's flags are
                // set to purchased and pending to match.
                m_Order          = Player.Current.AddPurchasedProduct(m_Item);
                Player.Current.ReduceCoins(m_Item.GetPrice(), "product_purchase", new Dictionary<string, object>{{"product",m_Item.name}});
                m_Pending        = true;
                m_Purchased      = true;

                PurchaseUI.SetActive(false);
                DeliveryUI.SetActive(true);
                IconsUI.gameObject.SetActive(false);

                Sequence s = DOTween.Sequence();
                s.Append(ItemImage.rectTransform.DOScale(0, 0.2f));
                s.Append(DeliveryBox.DOScale(1.5f,0.5f).SetEase(Ease.OutBounce));
                GameUI.Current.SetDeliveryTruckStates();
            }
            else
            {
                Game.Current.ShowTutorial("no_delivery_truck");
                GameUI.Current.BlinkDeliveryTruckBox();
            }
            
            // This tutorial check sits outside the truck branch, so it also runs when no truck was
            // available.
            if (m_Item.name == "BridaBex" && !Player.Current.HasSeenTutorial("first_purchase"))
            {
                DOTween.Sequence().AppendInterval(.5f).AppendCallback(()=> { Game.Current.ShowTutorial("first_purchase", DeliveryUI.GetComponentInChildren<Button>(), 330); });
                BuyButton.GetComponent<Image>().raycastTarget = true;
            }
        }
        else
        {
            CurrencyOverview.Current.OpenBuyCoinsDialog();
        }
    }

    private void HideDeliveryOverlay()
    {
        DeliveryUI.SetActive(false);
        SpeedUpUI.SetActive(false);
    }

    public void SetSelected(bool selected)
    {
        m_Selected = selected;
        UseButton.gameObject.SetActive(m_Purchased && !m_Pending && !m_Selected);

        if (m_Selected)
        {
            GetComponent<Image>().sprite                = SelectedSprite;
        }
        else
        {    
            GetComponent<Image>().sprite                = DefaultSprite;
        }
    }

    public void OnSpeedUpClick()
    {
        SpeedUpUI.SetActive(true);

        if (m_Item.name == "BridaBex" && !Player.Current.HasSeenTutorial("first_speedup"))
        {
            DOTween.Sequence().AppendInterval(.5f).AppendCallback(()=> { Game.Current.ShowTutorial("first_speedup", DiamondSpeedUpButton, 330); });

            // For the hard-coded tutorial item that has not yet shown the first_speedup tutorial,
            // the diamond cost is set to 0.
            m_DiamondCost = 0;
            DiamondAmountText.text = m_DiamondCost.ToString();
        }
        else
        {
            // The cost is one diamond per started block of DeliveryMinutesPerDiamond, with a
            // minimum of 1. For example, 150,000 ms remaining at 1 minute per diamond gives
            // ceil(2.5) = 3. A zero or negative time still costs 1.
            m_DiamondCost = Mathf.Max(1, Mathf.CeilToInt((float) m_RemainingDeliveryTime / (GameValues.DeliveryMinutesPerDiamond * 60000)));
            DiamondAmountText.text = m_DiamondCost.ToString();
        }
        
        if (Advertisement.IsReady("rewardedVideo"))
        {
            AdButton.gameObject.SetActive(true);
        }
        else
        {
            AdButton.gameObject.SetActive(false);
            GameAnalytics.TrackCustomEvent("video_ad_unavailable");
        }
    }

    public void OnAdRewardClick()
    {
        // The readiness check is repeated here because the ad may have become unavailable after
        // the panel opened.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions {resultCallback = HandleAdShowResult};
            Advertisement.Show("rewardedVideo", options);
            AdButton.gameObject.SetActive(false);
            AdLoader.gameObject.SetActive(true);
            
            GameAnalytics.TrackCustomEvent("video_ad_start", new Dictionary<string, object>{{"type","delivery_speedup"},{"product",m_Item.name}});
        }
    }
    
    private void HandleAdShowResult (ShowResult result)
    {
        // The ad button comes back and the loader stops on every result, including failures, so
        // the player can try again.
        AdButton.gameObject.SetActive(true);
        AdLoader.gameObject.SetActive(false);
        
        if (result == ShowResult.Finished)
        {
            Player.Current.ReduceDeliveryTime(m_Item, GameValues.DeliveryAdTimeCutInMinutes * 60000);
            // Stamping LastAdWatched restarts the cooldown that Update counts down on this order.
            m_Order.LastAdWatched   = Game.Current.GetUnixTime();

            var scale = DeliveryTimeLeftText.transform.parent.transform.localScale;
            DOTween.Sequence().AppendInterval(.5f).Append(DeliveryTimeLeftText.transform.parent.transform.DOPunchScale(scale*0.3f,0.5f,10));
            OnCloseRewardClick();
            
            GameAnalytics.TrackCustomEvent("video_ad_success", new Dictionary<string, object>{{"type","delivery_speedup"}});

            // If the ad's time cut used up the remaining delivery, the card skips the waiting
            // frame and unpacks at once.
            if (Player.Current.GetOrderPendingTimeMS(m_Item) <= 0)
            {
                FinishOrderWithoutUnpack();
            }
        }
        else
        {
            GameAnalytics.TrackCustomEvent("video_ad_fail", new Dictionary<string, object>{{"type","delivery_speedup"}});
        }
    }

    public void OnDiamondRewardClick()
    {
        // With too few diamonds the click does nothing. Otherwise the whole cached remaining time
        // is removed and the order is completed at once.
        if (Player.Current.GetDiamonds() >= m_DiamondCost)
        {
            Player.Current.ReduceDeliveryTime(m_Item, m_RemainingDeliveryTime);
            Player.Current.ReduceDiamond(m_DiamondCost,"delivery_speedup", new Dictionary<string, object>{{"product",m_Item.name}});
            OnCloseRewardClick();
            FinishOrderWithoutUnpack();
            
            if (m_Item.name == "BridaBex" && !Player.Current.HasSeenTutorial("second_level"))
            {
                DOTween.Sequence().AppendInterval(1f).AppendCallback(()=> { Game.Current.ShowTutorial("second_level",GameUI.Current.PlayButton); });
            }
        }
    }

    public void FinishOrderWithoutUnpack()
    {
        // Clearing m_Pending first stops Update from also switching the card into the unpacking
        // state before OnUnpackClick runs.
        m_Pending = false;
        DeliveryUI.SetActive(false);
        GameUI.Current.SetDeliveryTruckStates();
        OnUnpackClick();
    }
    
    public void OnCloseRewardClick()
    {
        SpeedUpUI.SetActive(false);
    }
}
