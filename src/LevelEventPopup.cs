/*
 * Shows a level event as an animated banner. Show fills in the text and icon, then one sequence
 * opens the bar, pops in the title and icon while the description slides in, holds for three
 * seconds, reverses and turns off.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

public class LevelEventPopup : MonoBehaviour
{
    public Image Bar;
    public Text Title;
    public Image Icon;
    public Text Description;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show(LevelEvent levelEvent)
    {
        //Show info on ui
        Title.text = levelEvent.Title;
        Description.text = levelEvent.Description;

        //Set ratio for icon size (so it wont be resized disproportionately)
        Vector3 iconBounds = levelEvent.Icon.bounds.size;

        float maxBoundSize = Mathf.Max(iconBounds.x, iconBounds.y);
        // Scales the icon so its longer side is 250. A 2 by 1 sprite gives a modifier of 125, so
        // the icon is 250 by 125.
        float modifier = 1f / maxBoundSize * 250f;
        
        Icon.sprite = levelEvent.Icon;
        Icon.rectTransform.sizeDelta = new Vector2(iconBounds.x * modifier, iconBounds.y * modifier);
        // Starts the description off to the left at -700, so it slides in to 50.
        Description.rectTransform.anchoredPosition = new Vector3(-700, Description.rectTransform.localPosition.y);

        //Animate popup
        Bar.rectTransform.sizeDelta = new Vector2(Bar.rectTransform.sizeDelta.x, 0);

        // The title and icon start at scale 0 and the bar at height 0, so the sequence grows them
        // from nothing.
        Title.rectTransform.localScale = new Vector3(0, 0, 0);
        Icon.rectTransform.localScale = new Vector3(0, 0, 0);

        Sequence sequence = DOTween.Sequence();

        //Show popup
        sequence.Append(Bar.rectTransform.DOSizeDelta(new Vector2(Bar.rectTransform.sizeDelta.x, 450), 0.5f))
            .Append(Title.rectTransform.DOScale(1f, 0.3f))
            .Append(Icon.rectTransform.DOScale(1f, 0.3f))
            .Join(Description.rectTransform.DOLocalMoveX(50f, 0.3f))

            .AppendInterval(3).Append(Title.rectTransform.DOScale(0f, 0.3f))
            .Append(Icon.rectTransform.DOScale(0f, 0.3f))
            .Join(Description.rectTransform.DOLocalMoveX(-700f, 0.3f))
            .Append(Bar.rectTransform.DOSizeDelta(new Vector2(Bar.rectTransform.sizeDelta.x, 0), 0.5f))
            .AppendCallback(()=> 
            {
                gameObject.SetActive(false);
            });
    }
}
