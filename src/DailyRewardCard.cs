/*
 * Shows one day of the daily reward dialog and collects it. Setup sets the title and amount, and
 * picks which rays, check mark and sprites show for the given state. Update spins the rays on the
 * collectable card. OnCollect pays diamonds and floaters once, records the collection and manages
 * the daily bonus notification.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DailyRewardCard : MonoBehaviour
{
    public enum CardState { Collected, Collectable, Closed }
    
    public Image Background;
    public Image CheckBox;
    public Image CheckMark;
    public Image LightRays;
    public Text Title;
    public Text RewardAmount;

    [Header( "Assets" )]
    public Sprite CollectedBackground;
    public Sprite CollectableBackground;
    public Sprite CollectedCheckbox;

    private CardState m_CardState;
    private int m_RewardAmount;
    private bool m_Collected = false;

    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update () {
        if( m_CardState == CardState.Collectable )
        {
            // Turns the rays clockwise at 5 degrees per second.
            LightRays.transform.Rotate( new Vector3( 0, 0, -5 * Time.deltaTime ) );
        }
	}

    public void Setup( int rewardAmount, int day, CardState state )
    {
        m_CardState = state;
        m_RewardAmount = rewardAmount;

        Title.text = "Day " + day.ToString();
        if( state == CardState.Collectable )
        {
            Title.color = new Color( 0.996f, 0.361f, 0.957f );
        }
        else
        {
            Title.color = Color.white;
        }
        RewardAmount.text = rewardAmount.ToString();

        LightRays.gameObject.SetActive( state == CardState.Collectable );
        CheckMark.gameObject.SetActive( state == CardState.Collected );

        // CardState is declared Collected, Collectable, Closed, so this selects the first two; a
        // Closed card keeps whatever background and checkbox sprites it already has.
        if( state <= CardState.Collectable )
        {
            CheckBox.sprite = CollectedCheckbox;
            if( state == CardState.Collectable )
            {
                Background.sprite = CollectableBackground;
                LightRays.transform.localScale = new Vector3();

                // Rays start at zero scale and bounce in after half a second.
                DOTween.Sequence().AppendInterval( 0.5f ).Append( LightRays.transform.DOScale( 1, 0.3f ).SetEase( Ease.OutBounce ) );
            }
            else
            {
                Background.sprite = CollectedBackground;
            }
        }
    }

    public void OnCollect()
    {
        // m_Collected is never reset in this class, so a card collects at most once; a card set up
        // in any state other than Collectable collects nothing.
        if( m_Collected == false && m_CardState == CardState.Collectable )
        {
            Player.Current.AddDiamonds( m_RewardAmount, "daily_reward", false );
            CurrencyOverview.Current.CreateDiamondFloaters( transform.position, m_RewardAmount );
            Player.Current.CollectedDailyReward();
            CheckMark.gameObject.SetActive( true );
            CheckMark.transform.localScale = new Vector3();
            CheckMark.transform.DOScale( 1, 0.3f ).SetEase( Ease.OutBounce );
            // Reads the count after CollectedDailyReward: below 5, another daily bonus
            // notification is added; otherwise any stored notification id is cancelled and
            // cleared.
            if( Player.Current.GetPlayerData().DailyRewardsCollected < 5 )
            {
                NotificationManager.AddDailyBonusNotification();
            }
            else if( Player.Current.GetPlayerData().DailyBonusNotificationId != string.Empty )
            {
                NotificationManager.CancelNotification( Player.Current.GetPlayerData().DailyBonusNotificationId );
                Player.Current.GetPlayerData().DailyBonusNotificationId = string.Empty;
            }

            m_Collected = true;
        }
    }
}
