/*
 * Opens the daily reward pop-up with a fade and a bounce, and lays out one card per GemRewards
 * entry based on the player's collected count. On the collect click it lets the collectable card
 * pay out, then closes itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DailyRewardDialog : MonoBehaviour
{
    public GameObject DailyRewardUI;
    public Image Background;
    public DailyRewardCard TemplateCard;
    public Button CollectButton;
    public int[] GemRewards;

    private List<DailyRewardCard> m_Cards = new List<DailyRewardCard>();
    private DailyRewardCard m_CollectableCard;
    private bool m_Collected;

    private void Awake()
    {
        // The template itself serves as the first card; CreateCards clones it for the rest.
        m_Cards.Add( TemplateCard );
    }

    private void Update()
    {
    }

    public void Open()
    {
        Color color = Background.color;
        float alpha = color.a;
        color.a = 0;
        Background.color = color;
        Background.DOFade( alpha, 0.5f );

        DailyRewardUI.transform.localScale = new Vector3();
        DailyRewardUI.transform.DOScale( 1, 0.5f ).SetEase( Ease.OutBounce );

        CreateCards();
    }

    private void CreateCards()
    {
        for( int i = 0; i < GemRewards.Length; i++ )
        {
            if( i >= m_Cards.Count )
            {
                m_Cards.Add( Instantiate( TemplateCard.gameObject, TemplateCard.transform.parent ).GetComponent<DailyRewardCard>() );
            }
        }

        for( int i = 0; i < GemRewards.Length; i++ )
        {
            DailyRewardCard.CardState state = DailyRewardCard.CardState.Closed;
            // With 2 rewards collected, cards 0 and 1 show Collected, card 2 shows Collectable and
            // later cards show Closed; day numbers start at 1.
            if( i < Player.Current.GetPlayerData().DailyRewardsCollected )
            {
                state = DailyRewardCard.CardState.Collected;
            }
            if( Player.Current.GetPlayerData().DailyRewardsCollected == i )
            {
                state = DailyRewardCard.CardState.Collectable;
                m_CollectableCard = m_Cards[i];
            }
            m_Cards[i].Setup( GemRewards[i], i + 1, state );
        }
    }

    public void OnCollectClick()
    {
        // Works only once per component, since m_Collected is never cleared.
        if( m_Collected == false )
        {
            CollectButton.gameObject.SetActive( false );
            m_CollectableCard.OnCollect();
            // Waits a second so the collect animation can play, then shrinks and fades for 0.3 s
            // and deactivates the dialog.
            DOTween.Sequence().AppendInterval( 1 ).Append( DailyRewardUI.transform.DOScale( 0, 0.3f ) ).Join( Background.DOFade( 0, 0.3f ) ).AppendCallback( () => { gameObject.SetActive( false ); } );

            m_Collected = true;
        }
    }
}
