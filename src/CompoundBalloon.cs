/*
 * A balloon with two icons that animates a product being added to a compound. The right icon shows
 * the added product and slides from x = 80 to x = -80 over the given time. The left icon then
 * switches to the new compound sprite and the right icon hides. Start must run before
 * AnimateNewCompound, because it caches the right icon's RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class CompoundBalloon : Balloon
{
    public GameObject LeftIcon;
    public GameObject RightIcon;
    private RectTransform m_RightIconTransform;

    public override void Start()
    {
        base.Start();
        m_RightIconTransform = RightIcon.GetComponent<RectTransform>();
    }

    public void SetLeftIcon(Sprite icon)
    {
        LeftIcon.GetComponent<Image>().sprite = icon;
    }

    public void SetRightIcon(Sprite icon)
    {
        RightIcon.GetComponent<Image>().sprite = icon;
    }

    public void AnimateNewCompound(Sprite addedProduct, Sprite newCompound, float time)
    {
        StartCoroutine(CompoundAnimation(addedProduct, newCompound, time));
    }

    IEnumerator CompoundAnimation(Sprite addedProduct, Sprite newCompound, float time)
    {
        RightIcon.SetActive(true);
        RightIcon.GetComponent<Image>().sprite = addedProduct;
        m_RightIconTransform.anchoredPosition = new Vector3(80.0f, 0.0f, 0.0f);
        m_RightIconTransform.DOAnchorPosX(-80.0f, time);
        // Waiting exactly the tween's duration makes the sprite swap happen as the slide ends.
        yield return new WaitForSeconds(time);
        LeftIcon.GetComponent<Image>().sprite = newCompound;
        RightIcon.SetActive(false);
    }
}
