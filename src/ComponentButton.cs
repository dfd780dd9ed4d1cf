/*
 * A collider-based button that can track a limited stock of one component. A click during gameplay
 * calls OnClick, then OnValidClick or OnInValidClick depending on IsValid, and plays the
 * punch-scale and sound only if some callback ran. With UseStock, Start creates a floating
 * StockIndicator and applies the starting stock. ChangeStock keeps the visible stock objects, the
 * stored count and the indicator in step. Stations subscribe to the callbacks and call
 * ConsumeStock or Restock on the button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;


[RequireComponent(typeof(Collider))]
public class ComponentButton : MonoBehaviour, IPointerClickHandler
{
    public Sprite ComponentIcon;
    /// <summary>
    /// Start applies this value without clamping it to MaxStock; only Restock caps at MaxStock.
    /// </summary>
    public int StartStock = 1;
    public int MaxStock = 1;
    public bool AnimateClick = true;
    public AudioClip ClickSound;

    public bool UseStock;
    int m_CurrentStock;
    Vector3 m_OriginalScale;
    StockIndicator m_StockIndicator;
    public int RestockGroup;
    public Vector3 StockIndicatorOffset;
    public AudioClip RestockThrowSound;
    public AudioClip RestockThrowLandSound;

    public GameObject[] VisibleStockObjects;

    public delegate void OnClickDelegate(ComponentButton component);
    public OnClickDelegate OnClick;

    public delegate void OnValidClickDelegate(ComponentButton component);
    public OnValidClickDelegate OnValidClick;

    public delegate void OnInValidClickDelegate(ComponentButton component);
    public OnInValidClickDelegate OnInValidClick;

    void Start()
    {
        m_OriginalScale = transform.localScale;

        if (UseStock)
        {
            CreateStockIndicator();
            ChangeStock(StartStock);
        }

    }

    public void CreateStockIndicator()
    {
        // Each call loads and instantiates a new indicator under the UI's indicator parent and
        // replaces the stored reference.
        var indicatorObject = Instantiate(Resources.Load<GameObject>("UI/StockIndicator"), GameUI.Current.StockIndicatorParent.transform);
        m_StockIndicator = indicatorObject.GetComponent<StockIndicator>();
        m_StockIndicator.SetTarget(transform, StockIndicatorOffset);
    }

    void Update()
    {
    }

    DG.Tweening.Tweener m_ClickTween;

    public void OnPointerClick(PointerEventData eventData)
    {
        if(!Level.Current.IsInGameplay())
        {
            return;
        }

        // Records whether any listener ran, because the click effect plays only then; a button
        // with no subscribers stays still.
        var callbackCalled = false;

        if (OnClick != null)
        {
            OnClick(this);
            callbackCalled = true;
        }

        if (IsValid())
        {
            if (OnValidClick != null)
            {
                OnValidClick(this);
                callbackCalled = true;
            }
        }
        else
        {
            if(OnInValidClick != null)
            {
                OnInValidClick(this);
                callbackCalled = true;
            }

            // An invalid click, meaning stock is in use and empty, always shows the out-of-stock
            // tutorial, whether or not OnInValidClick is set.
            Game.Current.ShowTutorial("out_of_stock", GameUI.Current.SideLocationButton.GetComponent<UnityEngine.UI.Button>());
        }
        
        if (callbackCalled)
        {
            OnClickEffect();
        }
    }

    public void OnClickEffect()
    {
        // While the punch tween is still active it is restarted rather than replaced, so rapid
        // clicks do not start overlapping punches.
        if (m_ClickTween == null || !m_ClickTween.IsActive())
        {
            m_ClickTween = transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.4f, 10, 1);
        }
        else
        {
            m_ClickTween.Restart();
        }

        if (ClickSound)
        {
            Level.Current.GetMainAudioSource().PlayOneShot(ClickSound);
        }
    }

    public void Restock(int amount)
    {
        // Quest progress counts the requested amount even when MaxStock caps the real increase;
        // for example, stock 2, max 3 and Restock(5) report 5 and set stock to 3.
        Player.Current.QuestTrigger(QuestTrigger.StockProduct, amount);
        ChangeStock(Mathf.Min(m_CurrentStock + amount, MaxStock));
    }

    /// <summary>
    /// Without UseStock this returns true and changes nothing. With it, the call fails without
    /// changing stock when too little remains; for example, stock 1 with amount 2 returns false.
    /// </summary>
    public bool ConsumeStock(int amount)
    {
        if (UseStock)
        {
            if (m_CurrentStock < amount)
            {
                return false;
            }

            ChangeStock(m_CurrentStock - amount);
        }

        return true;
    }

    public bool HasStock()
    {
        return m_CurrentStock > 0;
    }

    public bool CanRestock()
    {
        return m_CurrentStock < MaxStock;
    }

    public int GetStock()
    {
        return m_CurrentStock;
    }

    public bool IsValid()
    {
        // True when stock is not tracked, or when at least one unit remains.
        return (!UseStock || (UseStock && HasStock()));
    }

    public void OnDrawGizmos()
    {
        if (UseStock)
        {
            Gizmos.DrawIcon(transform.TransformPoint(StockIndicatorOffset), "StockIndicator");
        }
    }

    void ChangeStock(int amount)
    {
        // Object i is shown only while i < amount; with amount 2 and four objects, indices 0 and 1
        // are active and 2 and 3 are hidden.
        for(int i = 0; i < VisibleStockObjects.Length; i++)
        {
            VisibleStockObjects[i].SetActive(i <= amount - 1);
        }

        m_CurrentStock = amount;
        m_StockIndicator.SetStock(m_CurrentStock);
    }

}
