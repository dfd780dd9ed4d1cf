/*
 * Runs the currency bar: it shows coin and diamond totals from Player every frame, animates the
 * level badge and experience bar, and sells coins for diamonds in a pop-up dialog. Rewards arrive
 * as bursts of CurrencyFloater icons taken from a pool. Each floater calls OnFloaterDone on
 * arrival, which returns it to the pool and, for experience, advances the bar. The displayed level
 * and experience lag the player's real values until SyncPlayerLevel copies them over; it runs at
 * start and midway through the level-up animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CurrencyOverview : MonoBehaviour
{
    public static CurrencyOverview Current;

    public RectTransform ParentRect;

    public Text CoinAmountText;
    public Text DiamondAmountText;

    public RectTransform LevelBadge;
    public Text PlayerLevel;
    public Image ExperienceGutter;
    public Image ExperienceBar;

    public CurrencyFloater TemplateCurrencyFloater;
    private List<CurrencyFloater> m_UnusedCurrencyFloaters = new List<CurrencyFloater>();

    [Header( "Assets")]
    public AudioClip LevelUpSound;

    public GameObject LevelObject;
    public GameObject CoinObject;
    public GameObject DiamondObject;

    public Image Background;
    public RectTransform BuyCoinsDialog;
    public Text[] CoinPrices;

    private Color m_BackgroundColor;
    private RectTransform m_PlayerLevelTextRect;

    private int m_CurrentLevel;
    private int m_CurrentExperienceGoal;
    private int m_CurrentExperience;
    private bool m_InLevelUpAnimation;

    private void Awake()
    {
        Current = this;
        m_BackgroundColor = Background.color;
        m_PlayerLevelTextRect = PlayerLevel.GetComponent<RectTransform>();
    }

    private void Start()
    {
        TemplateCurrencyFloater.gameObject.SetActive( false );
        m_UnusedCurrencyFloaters.Add( TemplateCurrencyFloater );
        // Clones copy the template's inactive state, so every pooled floater starts hidden until
        // the caller of GetFloater activates it.
        for( int i = 0; i < 29; i++ ) // 30 -1  Template
        {
            CurrencyFloater newObject = Instantiate( TemplateCurrencyFloater.gameObject, TemplateCurrencyFloater.transform.parent ).GetComponent<CurrencyFloater>();
            m_UnusedCurrencyFloaters.Add( newObject );
        }
        Background.gameObject.SetActive( false );
        BuyCoinsDialog.gameObject.SetActive( false );
        SyncPlayerLevel();
    }

    private void Update()
    {
        CoinAmountText.text = Player.Current.GetCoins( true ).ToString();
        DiamondAmountText.text = Player.Current.GetDiamonds( true ).ToString();
    }

    public void OnFloaterDone( CurrencyFloater floater )
    {
        floater.gameObject.SetActive( false );
        m_UnusedCurrencyFloaters.Add( floater );

        if( floater.GetFloaterType() == CurrencyFloater.FloaterType.Experience )
        {
            IncreaseExperience( floater.GetValue() );
        }
    }

    public void CreateCoinFloaters( Vector3 position, int amount )
    {
        // One floater per 10 coins, at most 30, each carrying an equal rounded-up share. For
        // example, 250 gives 25 floaters of 10, while 1000 gives 30 floaters of 34, so the
        // floaters can carry more than amount in total. An amount of 0 spawns none.
        float count = Mathf.Min( 30, Mathf.CeilToInt( amount / 10f ) );
        int amountper = Mathf.CeilToInt( amount / count );

        for( int i = 0; i < count; i++ )
        {
            CurrencyFloater newFloater = GetFloater();
            newFloater.gameObject.SetActive( true );
            newFloater.Explode( CurrencyFloater.FloaterType.Coin, amountper, position );
        }
    }

    public void CreateDiamondFloaters( Vector3 position, int amount )
    {
        // Same split at one floater per 2 diamonds: 15 gives 8 floaters of 2.
        float count = Mathf.Min( 30, Mathf.CeilToInt( amount / 2f ) );
        int amountper = Mathf.CeilToInt( amount / count );

        for( int i = 0; i < count; i++ )
        {
            CurrencyFloater newFloater = GetFloater();
            newFloater.gameObject.SetActive( true );
            newFloater.Explode( CurrencyFloater.FloaterType.Diamond, amountper, position );
        }
    }

    public void CreateExperienceFloaters( Vector3 position, int amount )
    {
        // One icon per 10 experience, at most 20.
        float count = Mathf.Min( 20, Mathf.CeilToInt( amount / 10f ) );
        // For example, 500 experience gives 20 floaters of 25.
        int amountper = Mathf.CeilToInt( amount / count );

        for( int i = 0; i < count; i++ )
        {
            CurrencyFloater newFloater = GetFloater();
            newFloater.gameObject.SetActive( true );
            newFloater.Explode( CurrencyFloater.FloaterType.Experience, amountper, position );
        }
    }

    private CurrencyFloater GetFloater()
    {
        CurrencyFloater floater;
        // Takes from the front of the free list and instantiates another template clone when the
        // list is empty, so the pool grows past 30 when needed and never shrinks.
        if( m_UnusedCurrencyFloaters.Count > 0 )
        {
            floater = m_UnusedCurrencyFloaters[0];
            m_UnusedCurrencyFloaters.RemoveAt( 0 );
        }
        else
        {
            floater = Instantiate( TemplateCurrencyFloater.gameObject, TemplateCurrencyFloater.transform.parent ).GetComponent<CurrencyFloater>();
        }
        return floater;
    }

    public void Show( bool showLevel = true, bool showCoins = true, bool showDiamonds = true )
    {
        LevelObject.SetActive( showLevel );
        CoinObject.SetActive( showCoins );
        DiamondObject.SetActive( showDiamonds );

        ParentRect.DOAnchorPosY( 0, 0.5f );
    }

    public void Hide()
    {
        ParentRect.DOAnchorPosY( 175, 0.5f );
    }

    private int GetCoinPrice( int index )
    {
        // Indexes 0 to 2 pick fixed tiers; any other index, including 3, falls to the last tier of
        // 400 diamonds, which GetCoinAmount pairs with 30000 coins.
        switch( index )
        {
            case 0:
                return 30;
            case 1:
                return 70;
            case 2:
                return 150;
        }
        return 400;
    }

    private int GetCoinAmount( int index )
    {
        switch( index )
        {
            case 0:
                return 1000;
            case 1:
                return 3000;
            case 2:
                return 8000;
        }
        return 30000;
    }

    public void IncreaseExperience( int amount )
    {
        // While the shown level equals the real one, the bar may not pass the player's actual
        // experience; once the player has levelled past it, the bar fills only up to the old goal.
        // For example, goal 100, shown 90 and +25 give min(100, 115) = 100, which starts the
        // level-up animation.
        if( m_CurrentLevel == Player.Current.GetPlayerLevel() )
        {
            m_CurrentExperience = Mathf.Min( Player.Current.GetPlayerExperience(), m_CurrentExperience + amount );
        }
        else
        {
            m_CurrentExperience = Mathf.Min( m_CurrentExperienceGoal, m_CurrentExperience + amount );
        }

        if( m_CurrentExperience >= m_CurrentExperienceGoal )
        {
            LevelUpAnimation();
        }

        SetExperienceBar( m_CurrentExperience );
    }

    public void SetExperienceBar( int Experience )
    {
        // Maps the fraction into 0.05..0.95 of the fill, so an empty bar still shows a sliver: 50
        // of 100 gives 0.5, and 0 gives 0.05.
        float precentagy = 1.0f / m_CurrentExperienceGoal * Experience;
        ExperienceBar.fillAmount = 0.05f + 0.9f * precentagy;
    }

    public void LevelUpAnimation()
    {
        // Calls are ignored while a level-up is playing; the SyncPlayerLevel inside the running
        // sequence reads the player's latest values anyway.
        if (m_InLevelUpAnimation)
            return;
        m_InLevelUpAnimation = true;
        // The badge grows to double size while the level text shrinks to nothing. The level is
        // synced and the sound plays while the text is hidden, then the text bounces back. After a
        // 0.3 s pause the badge returns to normal size, about 1.4 s in all.
        DOTween.Sequence().Append( LevelBadge.DOScale( 2, 0.5f ) ).Join( m_PlayerLevelTextRect.DOScale( 0, 0.5f ) ).AppendCallback( SyncPlayerLevel )
            .AppendCallback( () => { Game.GetAudioSource().PlayOneShot( LevelUpSound ); } ).Append( m_PlayerLevelTextRect.DOScale( 1, 0.3f ).SetEase( Ease.OutBounce ) ).AppendInterval( 0.3f )
            .Append( LevelBadge.DOScale( 1, 0.3f ) )
            .AppendCallback( () => {m_InLevelUpAnimation = false; } );
    }

    public void SyncPlayerLevel()
    {
        m_CurrentLevel = Player.Current.GetPlayerLevel();
        m_CurrentExperience = Player.Current.GetPlayerExperience();
        m_CurrentExperienceGoal = Player.Current.GetExperienceRequiredForLevel( Player.Current.GetPlayerLevel() + 1 );

        PlayerLevel.text = m_CurrentLevel.ToString();
        SetExperienceBar( m_CurrentExperience );

        if( Player.Current.GetPlayerLevel() == GameValues.MaxPlayerLevel )
        {
            ExperienceGutter.gameObject.SetActive( false );
            ExperienceBar.gameObject.SetActive( false );
        }
    }

    public void OnBuyCoinsClick( int index )
    {
        int price = GetCoinPrice( index );
        // Without enough diamonds nothing happens and the dialog stays open.
        if( Player.Current.GetDiamonds( false ) >= price )
        {
            int amount = GetCoinAmount( index );
            Player.Current.ReduceDiamond( price, "purchase_coins", new Dictionary<string, object> { ["coins"] = amount } );
            Player.Current.AddCoins( amount, "purchase_coins", false );
            CreateCoinFloaters( CoinPrices[index].transform.position + new Vector3( 0, 150f, 0 ), amount );
            CloseBuyCoinsDialog();
        }
    }

    public void CloseBuyCoinsDialog()
    {
        // Fade and shrink run as two separate 0.3 s sequences, each deactivating its own object
        // when done.
        DOTween.Sequence().Append( Background.DOFade( 0, 0.3f ) )
            .AppendCallback( () =>{ Background.gameObject.SetActive( false ); } );
        DOTween.Sequence().Append( BuyCoinsDialog.DOScale( 0, 0.3f ) )
            .AppendCallback( () => { BuyCoinsDialog.gameObject.SetActive( false ); } );
    }

    public void OpenBuyCoinsDialog()
    {
        // Returns while the dialog is still active, which includes the 0.3 s close animation.
        if( BuyCoinsDialog.gameObject.activeSelf )
            return;
        DiamondObject.SetActive( true );
        for( int i = 0; i < CoinPrices.Length; i++ )
        {
            CoinPrices[i].text = GetCoinPrice( i ).ToString();
        }

        Background.gameObject.SetActive( true );
        // Fades in from alpha 0 to the alpha captured in Awake, so repeated opens always reach the
        // same value.
        Color color = m_BackgroundColor;
        color.a = 0;
        Background.color = color;
        Background.DOFade( m_BackgroundColor.a, 0.3f );

        BuyCoinsDialog.gameObject.SetActive( true );
        BuyCoinsDialog.localScale = new Vector3();
        BuyCoinsDialog.DOScale( 1, 0.3f ).SetEase( Ease.OutBounce );
    }
}
