/*
 * Shows picked-up products as a row of clickable UI icons. Each entry moves from Queued to
 * Commited when thrown, then to Final after the 0.5 s flight. Only Final entries can be clicked
 * away, counted by HasProductsOnTray or taken by GetProductsFromTray. Six slots are visible; later
 * entries stay queued but hidden. When the sixth slot holds a Final product, further commits are
 * refused and the tray flashes. Awake publishes the instance as Main for other code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public class Tray : MonoBehaviour
{
    public float ProductOffset;
    public float ProductSpacing;
    public static Tray Main;
    /// <summary>
    /// Order matters: the index is the visual slot, and index 5 is the last visible one.
    /// </summary>
    private List<TrayProduct> m_ProductQueue;
    private RectTransform m_RectTransform;
    private Image m_TrayImage;
    public AudioClip TrayFullSound;

    private void Awake()
    {
        Main = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        m_ProductQueue = new List<TrayProduct>();
        m_RectTransform = GetComponent<RectTransform>();
        m_TrayImage = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public TrayProduct AddProductToQueue(Product product)
    {
        string trayName = "TrayProduct";
        GameObject icon = CreateProductIcon(this.transform, product.Icon, "TrayIcon_" + trayName);

        TrayProduct trayProduct = new TrayProduct(icon, product);

        m_ProductQueue.Add(trayProduct);
        RepositionProducts();

        return trayProduct;
    }

    public TrayProduct AddProductToQueue(Sprite Icon)
    {
        string trayName = "TrayProduct_";
        GameObject icon = CreateProductIcon(this.transform, Icon, "TrayIcon_" + trayName);

        // An entry made from a sprite alone has no product, so product-based lookups never match
        // it.
        TrayProduct trayProduct = new TrayProduct(icon, null);

        m_ProductQueue.Add(trayProduct);
        RepositionProducts();

        return trayProduct;
    }



    private GameObject CreateProductIcon(Transform parent, Sprite icon, string name)
    {
        GameObject trayObject = new GameObject(name);
        RectTransform rectTransform = trayObject.AddComponent<RectTransform>();
        rectTransform.SetParent(this.transform);
        // Centred anchors make anchoredPosition relative to the tray's centre, which
        // RepositionProducts relies on.
        rectTransform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        rectTransform.pivot = new Vector2(0.5f, 0.5f);

        Image image = trayObject.AddComponent<Image>();
        image.sprite = icon;

        Button button = trayObject.AddComponent<Button>();

        // The lambda captures the new object, so a click identifies its own entry.
        button.onClick.AddListener(() =>
        {
            OnTrayIconClick(trayObject);
        });

        return trayObject;
    }

    public void OnTrayIconClick(GameObject trayObject)
    {
        foreach (TrayProduct trayProduct in m_ProductQueue)
        {
            if (trayProduct.TrayObject == trayObject)
            {
                if (trayProduct.GetState() == TrayProductState.Final)
                {
                    CancelTrayProduct(trayProduct);
                    // Cancelling removes from the list being iterated, so the loop must stop at
                    // once or the enumerator would throw.
                    break;
                }
            }
        }
    }

    public bool CommitProductWithThrow(Product product, WorkObject Origin)
    {
        // A full tray means slot index 5 is Final or later; states compare by their declared enum
        // order. The rejected product's Queued entry is removed, and the tray fades out and in
        // three times, 0.6 s in total.
        if (m_ProductQueue.Count >= 6)
        {
            if (m_ProductQueue[5].GetState() >= TrayProductState.Final)
            {
                CancelTrayProduct(product, TrayProductState.Queued);

                DOTween.Sequence().Append(m_TrayImage.DOFade(0, 0.1f)).Append(m_TrayImage.DOFade(1, 0.1f)).Append(m_TrayImage.DOFade(0, 0.1f))
                    .Append(m_TrayImage.DOFade(1, 0.1f)).Append(m_TrayImage.DOFade(0, 0.1f)).Append(m_TrayImage.DOFade(1, 0.1f));

                Level.Current.PlayAudioSample(TrayFullSound, 1f);
                Game.Current.ShowTutorial("tray_full");
                return false;
            }
        }

        foreach (TrayProduct trayProduct in m_ProductQueue)
        {
            // Only the first Queued entry for this product is committed; Commited or Final
            // duplicates are passed over.
            if (trayProduct.Product == product)
            {
                if (trayProduct.GetState() == TrayProductState.Queued)
                {
                    trayProduct.SetState(TrayProductState.Commited);

                    //Sound
                    if (product.ThrowSound)
                    {
                        Origin.GetAudioSource().PlayOneShot(product.ThrowSound);
                    }

                    GameObject fromIcon = CreateProductIcon(this.transform, trayProduct.Product.Icon, "ThrowCopy");
                    ThrowCopy throwCopy = fromIcon.AddComponent<ThrowCopy>();
                    // The throw copy starts at the origin's world position and flies to the
                    // entry's current slot.
                    throwCopy.SetFromLocationFromWorldVector(Origin.transform.position);

                    throwCopy.ToLocation = trayProduct.TrayObject.GetComponent<RectTransform>().anchoredPosition;

                    throwCopy.Duration = 0.5f;

                    if (product.ThrowLandSound)
                    {
                        throwCopy.OnLandAudioClip = product.ThrowLandSound;
                    }

                    // The delay matches the throw duration, so the entry turns Final as the copy
                    // lands.
                    StartCoroutine(DelayedProductState(trayProduct, TrayProductState.Final, 0.5f));

                    Player.Current.QuestTrigger(QuestTrigger.PickupProduct, 1, product.QuestKeyWords);

                    return true;
                }
            }
        }

        // No Queued entry for the product was found.
        return false;
    }

    private IEnumerator DelayedProductState(TrayProduct trayProduct, TrayProductState state, float delay)
    {
        yield return new WaitForSeconds(delay);
        // Destroyed Unity objects compare equal to null, so an entry cancelled during the delay is
        // left alone.
        if (trayProduct.TrayObject != null)
        {
            trayProduct.SetState(state);
        }
    }

    public void CancelTrayProduct(TrayProduct trayProduct)
    {
        Destroy(trayProduct.TrayObject);
        m_ProductQueue.Remove(trayProduct);
        RepositionProducts();
    }

    public void CancelTrayProduct(Product product, TrayProductState state)
    {
        foreach (TrayProduct trayProduct in m_ProductQueue)
        {
            if (trayProduct.Product == product)
            {
                if (trayProduct.GetState() == state)
                {
                    CancelTrayProduct(trayProduct);
                    break;
                }
            }
        }
    }

    private void RepositionProducts()
    {
        for (int i = 0; i < m_ProductQueue.Count; i++)
        {
            if (i < 6)
            {
                m_ProductQueue[i].TrayObject.SetActive(true);
                // x = ProductOffset + ProductSpacing × i − half the tray width. For example, with
                // width 600, offset 50 and spacing 80, slot 0 sits at −250 and slot 5 at 150.
                m_ProductQueue[i].TrayObject.GetComponent<RectTransform>().anchoredPosition =
                    new Vector3(ProductOffset + (ProductSpacing * i) - m_RectTransform.sizeDelta.x * 0.5f, 0, 0);
            }
            else
            {
                m_ProductQueue[i].TrayObject.SetActive(false);
            }
        }
    }

    public bool HasProductsOnTray(List<Product> productsToCheck)
    {
        return m_ProductQueue.Any(trayProduct => trayProduct.GetState() >= TrayProductState.Final && productsToCheck.Contains(trayProduct.Product));
    }

    public List<Product> GetProductsFromTray(List<Product> productsToGet)
    {
        List<Product> result = new List<Product>();
        // The loop walks backwards so RemoveAt does not skip entries. The newest matching entries
        // are taken first.
        for (int i = m_ProductQueue.Count - 1; i >= 0; i--)
        {
            TrayProduct trayProduct = m_ProductQueue[i];

            if (trayProduct.GetState() >= TrayProductState.Final && productsToGet.Contains(trayProduct.Product))
            {
                result.Add(trayProduct.Product);
                // Each match removes one occurrence from the caller's list. Asking for [A, A] with
                // one Final A returns [A] and leaves [A] in productsToGet.
                productsToGet.Remove(trayProduct.Product);

                Destroy(trayProduct.TrayObject);
                m_ProductQueue.RemoveAt(i);
            }
        }

        if (result.Count > 0)
        {
            // Slots are repacked only when something was taken.
            RepositionProducts();
        }

        return result;
    }


    public List<Product> GetProductsFromTrayWithThrow(List<Product> productsToGet, GameObject toTarget, Vector3 followOffset)
    {
        List<Product> result = new List<Product>();
        for (int i = m_ProductQueue.Count - 1; i >= 0; i--)
        {
            TrayProduct trayProduct = m_ProductQueue[i];

            if (trayProduct.GetState() >= TrayProductState.Final && productsToGet.Contains(trayProduct.Product))
            {
                result.Add(trayProduct.Product);
                productsToGet.Remove(trayProduct.Product);

                Destroy(trayProduct.TrayObject);
                m_ProductQueue.RemoveAt(i);

                GameObject fromIcon = CreateProductIcon(this.transform, trayProduct.Product.Icon, "ThrowCopy");
                ThrowCopy throwCopy = fromIcon.AddComponent<ThrowCopy>();

                // Destroy is deferred until the end of the frame, so the removed icon's slot
                // position can still be read here.
                throwCopy.FromLocation = trayProduct.TrayObject.GetComponent<RectTransform>().anchoredPosition;
                throwCopy.FollowTarget = toTarget;
                throwCopy.FollowOffset = followOffset;
                throwCopy.Duration = 0.5f;
            }
        }

        if (result.Count > 0)
        {
            RepositionProducts();
        }

        return result;
    }
}
