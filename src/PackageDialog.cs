/*
 * Plays an unboxing dialog for the orders waiting to be delivered in the active scene. Start loads
 * those orders and removes the dialog if there are none. Otherwise an intro tween fades in the
 * background, grows the light rays and bounces in the box, and only then are clicks enabled. Each
 * click then takes one of two steps: it either unveils the next order's product, which finishes
 * that order, or resets the box for the following order. Once every order is unveiled, the next
 * click closes the dialog. m_BoxClickable lets only one step run at a time.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PackageDialog : Dialog
{
    public Image BackgroundImage;
    public Image LightRayImage;
    public Image BoxImage;
    public Text TitleText;
    
    private List<PendingOrder> m_PendingOrders;
    private Sprite m_OriginalBoxImage;
    private Vector3 m_OriginalBoxScale;
    private string m_OriginalTitle;
    
    private bool m_BoxClickable;
    private bool m_ProductUnveiled;

    private int m_UnlockIndex;

    private void Start()
    {
        //Check how many packages for this scene are pending
        m_PendingOrders = Player.Current.GetPendingDeliveriesForScenes(SceneManager.GetActiveScene().name);

        // With nothing to deliver, the dialog removes itself before it captures the originals or
        // plays the intro.
        if (m_PendingOrders.Count == 0)
        {
            Destroy(gameObject);
            return;
        }
        
        // These originals are put back between packages, so each package starts as a closed box.
        m_OriginalBoxImage = BoxImage.sprite;
        m_OriginalBoxScale = BoxImage.transform.localScale;
        m_OriginalTitle = TitleText.text;
        
        PlayIntro();
    }

    private void Update()
    {
        LightRayImage.rectTransform.Rotate(new Vector3(0,0,10) * Time.deltaTime);
    }
    
    /*
     * Show the initial dialog
     */
    private void PlayIntro()
    {
        Sequence beforeOpen = DOTween.Sequence();

        // The target values are read before the starting values are forced to zero, so the tweens
        // return to the alpha and scale set in the editor.
        float targetAlpha = BackgroundImage.color.a;
        Vector3 targetRayScale = LightRayImage.rectTransform.localScale;
        
        //Force starting values
        BackgroundImage.color = new Color(BackgroundImage.color.r, BackgroundImage.color.g,
            BackgroundImage.color.b, 0);
        LightRayImage.rectTransform.localScale = new Vector3(0,0,0);
        BoxImage.rectTransform.localScale = new Vector3(0,0,0);
        
        beforeOpen.Append(BackgroundImage.DOFade(targetAlpha, 0.5f))
            .Append(LightRayImage.rectTransform.DOScale(targetRayScale, 0.5f))
            .Append(BoxImage.rectTransform.DOScale(m_OriginalBoxScale, 0.5f).SetEase(Ease.OutBounce))
            .AppendCallback(EnableBoxButton);
    }

    private void EnableBoxButton()
    {
        m_BoxClickable = true;
    }

    public void OnBoxClick()
    {
        if (m_BoxClickable)
        {
            m_BoxClickable = false;
            
            // A click when nothing is unveiled starts the unveil. A click after an unveil resets
            // the box if orders are left, or closes the dialog after the last order. For example,
            // with two orders the clicks go unveil, reset, unveil, close.
            if (!m_ProductUnveiled)
            {
                StartCoroutine(ShowUnlockSequence());
            }
            //Skip to next unlock animation if available
            else if (m_UnlockIndex != m_PendingOrders.Count)
            {
                StartCoroutine(ShowNextPackageSequence());
            }
            else
            {
                Close();
            }
        }
    }

    public IEnumerator ShowNextPackageSequence()
    {
        m_ProductUnveiled = false;
        
        Sequence sequence = DOTween.Sequence();
        sequence
            .Append(BoxImage.transform.DOScale(0.0f, 0.3f))
            .Append(BoxImage.transform.DOScale(m_OriginalBoxScale, 0.3f).SetEase(Ease.OutBounce));

        // The sprite and title are swapped halfway, while the box is shrunk to zero, so the change
        // is hidden.
        yield return new WaitForSeconds(0.3f);
        
        BoxImage.sprite = m_OriginalBoxImage;
        TitleText.text = m_OriginalTitle;

        yield return new WaitForSeconds(0.3f);
        
        //Enable click
        m_BoxClickable = true;
    }

    public IEnumerator ShowUnlockSequence()
    {
        Sequence sequence = DOTween.Sequence();
        sequence
            .Append(BoxImage.transform.DOScale(0.2f, 0.3f))
            .Append(BoxImage.transform.DOScale(m_OriginalBoxScale, 0.3f).SetEase(Ease.OutBounce));
        
        yield return new WaitForSeconds(0.4f);

        // m_UnlockIndex counts the unveiled orders; OnBoxClick compares it with the order count to
        // decide whether to close.
        PlacementItem storeProduct = PlacementItem.LoadFromDatabase(m_PendingOrders[m_UnlockIndex].ProductName);
        
        BoxImage.sprite = storeProduct.GetItemIcon();
        TitleText.text = storeProduct.Title + "!";
        
        Player.Current.FinishOrder(storeProduct);

        m_UnlockIndex++;
        
        //Enable click
        m_BoxClickable = true;
        m_ProductUnveiled = true;
    }

    public override void OnClose()
    {
        Sequence close = DOTween.Sequence();
        TitleText.gameObject.SetActive(false);
        close.Append(BackgroundImage.DOFade(0, 0.3f))
            .Join(LightRayImage.rectTransform.DOScale(0, 0.3f))
            .Join(BoxImage.rectTransform.DOScale(0, 0.3f))
            .AppendCallback(DestroyDialog);
    }
}
