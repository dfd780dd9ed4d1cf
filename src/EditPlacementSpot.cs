/*
 * Shows one placement spot in the edit dialog. SetSelectedItem switches it between an empty look
 * and a filled look. Clicks are passed to the dialog, which decides whether the spot takes an
 * item.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditPlacementSpot : MonoBehaviour
{
	public Image BackgroundImage;
	public Image ItemImage;
	public EditPlacementDialog EditDialog;
	public PlacementSpot PlacementSpot;
	public Sprite SelectedSprite;
	public Sprite EmptySprite;

	private PlacementItem m_SelectedItem;

	void Start () {}
	void Update () {}

	public void SetSelectedItem(PlacementItem item)
	{
		m_SelectedItem = item;

		// A null item hides the icon and shows the empty background; the dialog treats null as a
		// free spot.
		if (m_SelectedItem == null)
		{
			ItemImage.gameObject.SetActive(false);
			BackgroundImage.sprite = EmptySprite;
		}
		else
		{
			ItemImage.gameObject.SetActive(true);
			ItemImage.sprite = m_SelectedItem.GetStoreProductIcon();
			BackgroundImage.sprite = SelectedSprite;
		}
	}

	public PlacementItem GetSelectedItem()
	{
		return m_SelectedItem;
	}

	public void OnSpotClick()
	{
		EditDialog.OnSpotClick(this);
	}
}
