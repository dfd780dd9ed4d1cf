/*
 * Drives one pooled icon that bursts out from a spawn point and homes in on a counter in
 * CurrencyOverview. The overview activates it and calls Explode to set its type, value, target and
 * canvas-scaled speeds. Update then steers it each frame. Within the accept distance it calls
 * Player's AddDisplayCoins or AddDisplayDiamonds and hands itself back to the overview, which
 * handles experience.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyFloater : MonoBehaviour
{
    public enum FloaterType { Coin, Diamond, Experience }

    public CurrencyOverview Overview;
    public float RotationSpeed = 400;
    public float ExplosionSpeed = 400;
    public float LerpSpeed = 0.05f;
    public float MaxSpeed = 600f;
    public float AcceptDistance = 10f;

    /// <summary>
    /// Explode overwrites these with the inspector values multiplied by the canvas scale factor.
    /// </summary>
    public float m_AcceptDistance = 10;
    public float m_ExplosionSpeed = 400;
    public float m_MaxSpeed = 600f;
    
    [Header( "Assets" )]
    public Sprite CoinSprite;
    public Sprite DiamondSprite;
    public Sprite ExperienceSprite;

    private Vector3 m_DirectionVector;
    private float m_LerpSpeed;

    private FloaterType m_Type;
    private int m_Value;
    private Image m_Image;
    private Transform m_Target;
    private Canvas m_Canvas;

    private void Awake()
    {
        m_Image = GetComponent<Image>();
        m_Canvas = Overview.GetComponent<Canvas>();
    }

    private void Start()
    {
        // A random starting angle about Y, so icons do not spin in step.
        transform.Rotate( new Vector3( 0, Random.Range( 0, 360 ), 0 ) );
    }

    private void Update()
    {
        // Steering strength eases from 0 toward 3 by the LerpSpeed fraction each frame. With 0.05
        // it is 0.15 after one frame and about 0.29 after two, so the icon first drifts on its
        // burst velocity and then turns ever harder toward the target at m_MaxSpeed.
        m_LerpSpeed = Mathf.Lerp( m_LerpSpeed, 3f, LerpSpeed );
        Vector3 m_TargetVector = Vector3.Normalize( m_Target.position - transform.position );
        m_TargetVector = m_TargetVector * m_MaxSpeed;

        m_DirectionVector = Vector3.Lerp( m_DirectionVector, m_TargetVector, m_LerpSpeed * Time.deltaTime );

        transform.Rotate( new Vector3( 0, RotationSpeed * Time.deltaTime, 0 ) );
        transform.position += m_DirectionVector * Time.deltaTime;
        if( Vector3.Distance( m_Target.transform.position, transform.position ) < m_AcceptDistance )
        {
            switch( m_Type )
            {
                case FloaterType.Coin:
                    Player.Current.AddDisplayCoins( m_Value );
                    break;
                case FloaterType.Diamond:
                    Player.Current.AddDisplayDiamonds( m_Value );
                    break;
            }
            Overview.OnFloaterDone( this );
        }
    }

    public void Explode( FloaterType type, int value, Vector3 position )
    {
        transform.position = position;
        m_Value = value;
        m_Type = type;

        m_ExplosionSpeed = ExplosionSpeed * m_Canvas.scaleFactor;
        m_MaxSpeed = MaxSpeed * m_Canvas.scaleFactor;
        m_AcceptDistance = AcceptDistance * m_Canvas.scaleFactor;
        switch( m_Type )
        {
            case FloaterType.Coin:
                m_Image.sprite = CoinSprite;
                m_Target = Overview.CoinAmountText.transform;
                break;
            case FloaterType.Diamond:
                m_Image.sprite = DiamondSprite;
                m_Target = Overview.DiamondAmountText.transform;
                break;
            case FloaterType.Experience:
                m_Image.sprite = ExperienceSprite;
                m_Target = Overview.LevelBadge;
                break;
        }

        // Random burst speed up to m_ExplosionSpeed; z is zeroed so the burst stays in the screen
        // plane.
        m_DirectionVector = Random.insideUnitSphere * Random.Range( 0f, m_ExplosionSpeed );
        m_DirectionVector.z = 0;

        m_LerpSpeed = 0;
    }

    public int GetValue()
    {
        return m_Value;
    }

    public FloaterType GetFloaterType()
    {
        return m_Type;
    }
}
