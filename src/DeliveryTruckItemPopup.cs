/*
 * Popup placed above a truck button that shows the time left on that truck's order and offers two
 * speed-ups: a rewarded video ad that cuts a fixed number of minutes, limited by a per-order
 * cooldown, or diamonds that finish the order at once. Open must run before the per-frame refresh,
 * since it sets the order and item that Update reads, and Opened gates that refresh. When the
 * remaining time reaches zero, by waiting, an ad or diamonds, the popup scales itself out through
 * Close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Advertisements;

public class DeliveryTruckItemPopup : MonoBehaviour
{
    public Text DeliveryTimeLeftText;
    public Image ItemIcon;
    public Text DiamondAmountText;
    public Button AdButton;
    public Text AdButtonAvailableText;
    public Text AdButtonUnavailableText;
    public RectTransform AdLoader;

    [HideInInspector]
    public bool Opened;

    private RectTransform m_RectTransform;
    private PlacementItem m_Item;
    private PendingOrder m_Order;
    private int m_DiamondCost;
    private DeliveryTruckButton m_TruckButton;

    private void Start()
    {

    }

    private void Update()
    {
        if(Opened)
        {
            if(AdLoader.gameObject.activeSelf)
            {
                // Spins the loading indicator at 400 degrees per second, kept frame-rate
                // independent by deltaTime.
                AdLoader.Rotate(0, 0, -400 * Time.deltaTime);
            }

            //close popup when finished delivering
            long finishTimeMS = Player.Current.GetOrderPendingTimeMS(m_Item);
            DeliveryTimeLeftText.text = GHHelper.GetTimeString(finishTimeMS);
            // Closing here also covers a delivery that finishes on its own while the popup is
            // open. The return skips the ad and diamond refresh for this frame.
            if(finishTimeMS <= 0)
            {
                Close();
                return;
            }

            //ad button
            long availableTime = GameValues.DeliveryAdCooldownInMinutes * 60000 - (Game.Current.GetUnixTime() - m_Order.LastAdWatched);
            AdButtonUnavailableText.text = "Next ad available\n" + GHHelper.GetTimeString(availableTime);
            if(availableTime <= 0)
            {
                AdButton.interactable = true;
                AdButtonAvailableText.gameObject.SetActive(true);
                AdButtonUnavailableText.gameObject.SetActive(false);
                // When less time is left than one ad cuts, the ad would complete the order, so the
                // label says Finish instead of showing the cut amount.
                if(finishTimeMS < GameValues.DeliveryAdTimeCutInMinutes * 60000)
                {
                    AdButtonAvailableText.text = "Finish\nWatch ad";
                }
                else
                {
                    AdButtonAvailableText.text = "-" + GHHelper.GetTimeString(GameValues.DeliveryAdTimeCutInMinutes * 60000) + "\nWatch ad";
                }
            }
            else
            {
                AdButton.interactable = false;
                AdButtonAvailableText.gameObject.SetActive(false);
                AdButtonUnavailableText.gameObject.SetActive(true);
            }

            //diamond button
            m_DiamondCost = Mathf.Max(1, Mathf.CeilToInt((float)Player.Current.GetOrderPendingTimeMS(m_Item) / (GameValues.DeliveryMinutesPerDiamond * 60000.0f)));
            DiamondAmountText.text = m_DiamondCost.ToString();
        }
    }

    public void Open(DeliveryTruckButton truck)
    {
        // Places the popup 40 units above the truck and grows it from zero scale with a bounce
        // over 0.3 s.
        transform.position = truck.transform.position + new Vector3(0, 40, 0);
        transform.localScale = new Vector3();
        transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBounce);

        m_TruckButton = truck;
        // The button must hold an order here, because m_Order is dereferenced on the next line and
        // every frame in Update.
        m_Order = truck.GetOrder();
        m_Item = PlacementItem.LoadFromDatabase(m_Order.ProductName);
        ItemIcon.sprite = m_Item.GetStoreProductIcon();

        // The ad button is hidden when no rewarded video is ready at open time, and that is logged
        // to analytics. Readiness is not rechecked while the popup stays open.
        if(Advertisement.IsReady("rewardedVideo"))
        {
            AdButton.gameObject.SetActive(true);
        }
        else
        {
            AdButton.gameObject.SetActive(false);
            GameAnalytics.TrackCustomEvent("video_ad_unavailable");
        }

        Opened = true;

        //close other popup
        GameUI.Current.CloseBuyDeliveryTruckPopup();
    }

    public void OnAdRewardClick()
    {
        if(Advertisement.IsReady("rewardedVideo"))
        {
            // The ad button is swapped for the spinning loader until HandleAdShowResult restores
            // it.
            AdButton.gameObject.SetActive(false);
            AdLoader.gameObject.SetActive(true);
            var options = new ShowOptions { resultCallback = HandleAdShowResult };
            Advertisement.Show("rewardedVideo", options);

            GameAnalytics.TrackCustomEvent("video_ad_start", new Dictionary<string, object>() {
                { "type", "delivery_speedup" },
                { "product", m_Item.name }
            });
        }
    }

    private void HandleAdShowResult(ShowResult result)
    {
        // The button comes back and the loader hides for every result, including skipped or failed
        // ads.
        AdButton.gameObject.SetActive(true);
        AdLoader.gameObject.SetActive(false);
        if(result == ShowResult.Finished)
        {
            // Only a finished ad cuts the delivery time and restarts this order's cooldown by
            // stamping LastAdWatched.
            Player.Current.ReduceDeliveryTime(m_Item, GameValues.DeliveryAdTimeCutInMinutes * 60000);
            m_Order.LastAdWatched = Game.Current.GetUnixTime();

            Vector3 originalScale = DeliveryTimeLeftText.transform.parent.transform.localScale;
            // Punches the time label's parent by 30% of its scale for 0.5 s as feedback.
            DeliveryTimeLeftText.transform.parent.transform.DOPunchScale(originalScale * 0.3f, 0.5f, 10, 1);

            GameAnalytics.TrackCustomEvent("video_ad_success", new Dictionary<string, object>() {
                { "type", "delivery_speedup" }
            });

            //finish delivery, unpack it and close
            if(m_Order.DeliveryTime <= Game.Current.GetUnixTime())
            {
                // The cut took the order past its delivery time, so the edit placement dialog,
                // when present, refreshes its unpack buttons before the popup closes.
                if(Level.Current.EditPlacementDialog)
                {
                    Level.Current.EditPlacementDialog.SetButtonUnpackStates();
                }
                Close();
            }
        }
        else
        {
            GameAnalytics.TrackCustomEvent("video_ad_fail", new Dictionary<string, object>() {
                { "type", "delivery_speedup" }
            });
        }
    }

    public void OnDiamondRewardClick()
    {
        // m_DiamondCost is the value Update last computed, so the price charged matches the one
        // shown. Without enough diamonds nothing happens.
        if(Player.Current.GetDiamonds(false) >= m_DiamondCost)
        {
            // Reducing by the full remaining time completes the delivery right away.
            Player.Current.ReduceDeliveryTime(m_Item, Player.Current.GetOrderPendingTimeMS(m_Item));
            Player.Current.ReduceDiamond(m_DiamondCost, "delivery_speedup", new Dictionary<string, object>() {
                { "product", m_Item.name}
            });
            if(Level.Current.EditPlacementDialog)
            {
                Level.Current.EditPlacementDialog.SetButtonUnpackStates();
            }
            Close();
        }
    }

    public void Close()
    {
        // Clearing Opened stops the per-frame refresh. The object stays active and only scales to
        // zero.
        Opened = false;
        transform.DOScale(0, 0.3f);
    }
}
