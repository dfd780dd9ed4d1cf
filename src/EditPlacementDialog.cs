using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Screen that lists one edit button per Placement in the scene and opens an editor to choose which
/// purchasable item fills each display spot.
/// </summary>
public class EditPlacementDialog : MonoBehaviour
{
	public EditPlacementButton EditPlacementButtonTemplate;
	public GameObject PlacementEditor;
	public GameObject PlacementEditorWindow;
	public EditPlacementSpot SpotButtonTemplate;
	public EditPlacementCard CardTemplate;
	public Image AnimationProduct;
	public RectTransform SpotPanelRect;
	public RectTransform SelectBoxRect;
	public Text ChooseItemsText;
    public ScrollRect CardScrollRect;
	
	/// <summary>
	/// Parallel to m_EditPlacementButtons: index i of each refers to the same placement, which
	/// SetButtonUnpackStates relies on.
	/// </summary>
	private Placement[] m_ProductPlacements;
	private List<EditPlacementButton> m_EditPlacementButtons = new List<EditPlacementButton>();
	/// <summary>
	/// Pools of spot buttons and cards, seeded with the templates in Init and only grown, never
	/// shrunk; surplus entries are hidden rather than destroyed.
	/// </summary>
	private List<EditPlacementSpot> m_SpotButtons = new List<EditPlacementSpot>();
	private List<EditPlacementCard> m_Cards = new List<EditPlacementCard>();

	private ScenePlacementConfiguration m_StoreConfiguration;
	private Placement m_OpenedPlacement;
	private PlacementConfiguration m_OpenedPlacementConfig;
	
	private bool m_Initialized = false;
	/// <summary>
	/// True while an item waits for the player to tap a spot; blocks PlaceItem and keeps SpotWobble
	/// looping.
	/// </summary>
	private bool m_InSelectMode = false;
	private PlacementItem m_SelectingItem;

	private void Start()
	{
		AnimationProduct.gameObject.SetActive(false);
		PlacementEditor.SetActive(false);
	}

	/// <summary>
	/// Init runs only once, so calling OnOpen again just replays the button pop-in.
	/// </summary>
	public void OnOpen()
	{
		Init();
		
		//Prevent the hero from walking around
		Hero.Current.AllowFreeWalking = false;

		//Set placement button positions and visibility
		for (int i = 0; i < m_EditPlacementButtons.Count; i++)
		{
			m_EditPlacementButtons[i].transform.localScale = Vector3.zero;
			// Staggers the pop-in by 0.05s per button, e.g. the fourth button starts at 0.15s.
			// SetUpdate(true) lets it run on unscaled time.
			DOTween.Sequence()
				.AppendInterval((i * 0.05f))
				.Append(m_EditPlacementButtons[i].transform.DOScale(1, 0.3f).SetEase(Ease.OutBounce))
				.SetUpdate(true);
		}
		
		//Kick-off the tutorial if necessary
		if (!Player.Current.HasSeenTutorial("edit_placement") && SceneManager.GetActiveScene().name == "Victoria")
		{
			// Delayed so the buttons have started scaling in before the tutorial points at one of
			// them.
			DOTween.Sequence().AppendInterval(0.2f).AppendCallback(CheckPlacementTutorial);
		}
		
		//Set the existing unpack states
		SetButtonUnpackStates();
	}

	public void SetButtonUnpackStates()
	{
		//Refresh the unpacked states
		for (int i = 0; i < m_ProductPlacements.Length; i++)
		{
			m_EditPlacementButtons[i].SetNewState(m_ProductPlacements[i].HasUnpackedItems());
		}
	}

	/// <summary>
	/// Guarded so the buttons are created once; a second run would duplicate buttons and re-add the
	/// templates to the pools.
	/// </summary>
	public void Init()
	{
		if (m_Initialized)
			return;
		
		m_StoreConfiguration = Player.Current.GetStoreConfiguration(SceneManager.GetActiveScene().name);
		m_ProductPlacements = FindObjectsOfType<Placement>();

		// The templates themselves become pool entry 0, so the pools start with one element each.
		m_SpotButtons.Add(SpotButtonTemplate);
		m_Cards.Add(CardTemplate);
		
		CreateEditPlacementButtons();
		
		m_Initialized = true;
	}

	private void CreateEditPlacementButtons()
	{
		foreach (Placement placement in m_ProductPlacements)
		{
			EditPlacementButton newButton = Instantiate(EditPlacementButtonTemplate, EditPlacementButtonTemplate.transform.parent);
			
			UIObjectTarget target = newButton.gameObject.AddComponent<UIObjectTarget>();
			target.SetTarget(placement.transform, Vector3.zero);
			
			newButton.Button.onClick.AddListener(() => OnEditPlacementClick(placement));
			newButton.Icon.sprite = placement.EditButtonIcon;
			
			newButton.gameObject.name = placement.name + "_button";
			
			m_EditPlacementButtons.Add(newButton);
		}
		
		//Don't need the template button, so remove it
		EditPlacementButtonTemplate.gameObject.SetActive(false);
	}


	private void CheckPlacementTutorial()
	{
		foreach(EditPlacementButton button in m_EditPlacementButtons)
		{
			// Matches the name given in CreateEditPlacementButtons, so it depends on the scene
			// object being called "Shoe Placement".
			if (button.name == "Shoe Placement_button")
			{
				//Make sure the player doesn't need to save up
				if (Player.Current.GetCoins(false) < 300)
				{
					// Tops the balance up to exactly 300, e.g. 120 coins gets 180 added; balances
					// of 300 or more are left alone.
					var amount = 300 - Player.Current.GetCoins(false);
					Player.Current.AddCoins(amount, "tutorial", true);
				}

				Game.Current.ShowTutorial("edit_placement", button.Button);
				// Forces full scale because the pop-in tween may not have finished when the
				// tutorial highlights this button.
				button.transform.localScale = new Vector3(1f,1f,1f);
				
				break;
			}
		}
	}

	//Open edit dialog
	private void OnEditPlacementClick(Placement placement)
	{
		OpenPlacementEditor(placement);
	}

	//Close edit dialog
	public void ClosePlacementEditor()
	{
		// Non-animated restore, so the spot panel height and the flying product are reset
		// instantly before the window shrinks.
		RestoreSelectScreen(false);
		DOTween.Sequence()
			.Append(PlacementEditorWindow.transform.DOScale(0, 0.2f))
			.AppendCallback(() => PlacementEditor.SetActive(false));
	}

	//Open up a placement editor
	private void OpenPlacementEditor(Placement placement)
	{
		//Prep the selected placement
		m_OpenedPlacement = placement;
		m_OpenedPlacementConfig = m_StoreConfiguration.GetPlacementConfiguration(placement);
		
		//Do the opening anim
		PlacementEditor.SetActive(true);
		PlacementEditorWindow.transform.localScale = new Vector3(0f,0f,0f);
		PlacementEditorWindow.transform.DOScale(0.85f, 0.5f).SetEase(Ease.OutBounce);
		
		//Reset the product animation since it may be visible in the select screen
		AnimationProduct.gameObject.SetActive(false);
		
		//Set the title for the placement spot bar
		ChooseItemsText.text = placement.PlacementSpots.Length == 1 ? "Used item:" : "Used items:";
		
		//Add enough spots to cover all available placement spots, spots which are not used will be hidden
		int maxPlacements = Mathf.Max(placement.PlacementSpots.Length, m_SpotButtons.Count);
		for (int spotButtonIndex = 0; spotButtonIndex < maxPlacements; spotButtonIndex ++)
		{
			if (spotButtonIndex >= m_SpotButtons.Count)
			{
				m_SpotButtons.Add(Instantiate(SpotButtonTemplate.gameObject, SpotButtonTemplate.transform.parent).GetComponent<EditPlacementSpot>());
			}
			
			if (spotButtonIndex >= placement.PlacementSpots.Length)
			{
				m_SpotButtons[spotButtonIndex].gameObject.SetActive(false);
			}
			else
			{
				m_SpotButtons[spotButtonIndex].gameObject.SetActive(true);
				// Must run before the cards are set up below, since IsSelectedItem reads the spot
				// buttons' selected items.
				m_SpotButtons[spotButtonIndex].SetSelectedItem(GetPlacementItemFromSpot(spotButtonIndex));
				m_SpotButtons[spotButtonIndex].PlacementSpot = placement.PlacementSpots[spotButtonIndex];
				// Clears any rotation left by SpotWobble.
				m_SpotButtons[spotButtonIndex].transform.rotation = Quaternion.identity;
			}
		}

		//Add enough cards for all available purchasable items
		int maxCards = Mathf.Max(placement.PurchasableItems.Count, m_Cards.Count);
		// Sorts the placement's list in place: by required level, then price, then title.
		placement.PurchasableItems.Sort((PlacementItem x, PlacementItem y) =>
		{
			return x.PlayerLevelRequired == y.PlayerLevelRequired 
				? 
					x.PurchasePrice == y.PurchasePrice
					? x.Title.CompareTo(y.Title)
					: x.PurchasePrice.CompareTo(y.PurchasePrice)
				: x.PlayerLevelRequired.CompareTo(y.PlayerLevelRequired);
		});
		
		for (int cardIndex = 0; cardIndex < maxCards; cardIndex++)
		{
			//m_Cards is a container of already created cards, no need to GetComponent on every loop
			//So just create the item here
			if (cardIndex >= m_Cards.Count)
			{
				m_Cards.Add(Instantiate(CardTemplate.gameObject, CardTemplate.transform.parent).GetComponent<EditPlacementCard>());
			}

			if (cardIndex >= placement.PurchasableItems.Count)
			{
				m_Cards[cardIndex].gameObject.SetActive(false);
			}
			else
			{
				m_Cards[cardIndex].gameObject.SetActive(true);
				m_Cards[cardIndex].SetItem(placement.PurchasableItems[cardIndex]);
				// IsSelectedItem scans the shown spots only; hidden ones still hold their last item.
				if (IsSelectedItem(placement.PurchasableItems[cardIndex]))
				{
					m_Cards[cardIndex].SetSelected(true);
				}
				else
				{
					m_Cards[cardIndex].SetSelected(false);
				}
			}
		}
		
		//Scroll to left most
		CardScrollRect.content.anchoredPosition = new Vector2(0,0);
		
		//Trigger product purchase tutorial if necessary
		if (!Player.Current.HasSeenTutorial("purchase_item"))
		{
			DOTween.Sequence()
				.AppendInterval(0.5f)
				.AppendCallback(CheckPurchaseTutorial);
		}
	}

    private void CheckPurchaseTutorial()
    {
        foreach (EditPlacementCard card in m_Cards)
        {
            // Shown cards only, which always have an item; hidden cards still hold the item from an
            // earlier placement.
            if (card.gameObject.activeSelf && card.GetItem().name == "Victoria_Sneakers_Laces")
            {
                // Scrolls so the tutorial target card is in view; the -300 offset assumes the
                // card's position in the sorted list.
                CardScrollRect.content.anchoredPosition = new Vector2(-300, 0);
                Game.Current.ShowTutorial("purchase_item", card.GetComponent<Button>(), 330f);
                // Turns off raycasts on the buy button so taps land on the card the tutorial
                // highlights.
                card.BuyButton.GetComponent<Image>().raycastTarget = false;
                break;
            }
        }
    }

    //Check if an equal placement spot item is already assigned
    private bool IsSelectedItem(PlacementItem item)
	{
		foreach (EditPlacementSpot spot in m_SpotButtons)
		{
			if (spot.gameObject.activeSelf && spot.GetSelectedItem() == item)
				return true;
		}

		return false;
	}

	private PlacementItem GetPlacementItemFromSpot(int spotIndex)
	{
		PlacementItem item = null;
		// A configured name that matches no purchasable item falls back to the placement spot's
		// own item, which may be null.
		if (m_OpenedPlacementConfig.ProductNames[spotIndex] != string.Empty)
		{
			item = GetPlacementItem(m_OpenedPlacementConfig.ProductNames[spotIndex]);
		}

		if (item == null)
			item = m_OpenedPlacement.PlacementSpots[spotIndex].Item;

		return item;
	}

	private PlacementItem GetPlacementItem(string name)
	{
		foreach (PlacementItem placementItem in m_OpenedPlacement.PurchasableItems)
		{
			if (placementItem.name == name)
			{
				return placementItem;
			}
		}

		return null;
	}

	/// <summary>
	/// One spot: always replaces it. Several: fills the first empty spot, else enters select mode
	/// so the player picks which spot to replace.
	/// </summary>
	public void PlaceItem(PlacementItem item, EditPlacementCard card)
	{
		//Cant change this text while selecting
		if (m_InSelectMode)
		{
			return;
		}

		AnimationProduct.gameObject.SetActive(true);
		AnimationProduct.transform.position = card.ItemImage.transform.position;
		// Starts at card size and shrinks to 120 on a spot or 135 in the select box.
		AnimationProduct.rectTransform.sizeDelta = new Vector2(310,310);
		AnimationProduct.sprite = item.GetStoreProductIcon();

		if (m_OpenedPlacement.PlacementSpots.Length == 1)
		{
			SetSpotAnimation(m_SpotButtons[0], item);
		}
		else
		{
			for (int i = 0; i < m_OpenedPlacement.PlacementSpots.Length; i++)
			{
				if (m_SpotButtons[i].GetSelectedItem() == null)
				{
					SetSpotAnimation(m_SpotButtons[i], item);
					return;
				}
			}

			PrepareSelectScreen(item);
		}
	}

	public bool HasEmptySpotAvailable()
	{
		for (int i = 0; i < m_OpenedPlacement.PlacementSpots.Length; i++)
		{
			if (m_SpotButtons[i].GetSelectedItem() == null)
				return true;
		}

		return false;
	}

	private void PrepareSelectScreen(PlacementItem selectingItem)
	{
		m_SelectingItem = selectingItem;
		m_InSelectMode = true;

		DOTween.Sequence()
			.Append(AnimationProduct.rectTransform.DOMove(SelectBoxRect.position, 0.5f))
			.Join(AnimationProduct.rectTransform.DOSizeDelta(new Vector2(135, 135), 0.5f));
		
		// Grows the spot panel to 430 high for select mode; RestoreSelectScreen returns it to 185.
		SpotPanelRect.DOSizeDelta(new Vector2(SpotPanelRect.sizeDelta.x, 430), 0.5f);

		StartCoroutine(SpotWobble());
	}

	//Restore the select screen
	private void RestoreSelectScreen(bool animated)
	{
		//Only do this while in select mode
		if (m_InSelectMode)
		{
			if (animated)
			{
				SpotPanelRect.DOSizeDelta(new Vector2(SpotPanelRect.sizeDelta.x, 185), 0.5f);
			}
			else
			{
				SpotPanelRect.sizeDelta = new Vector2(SpotPanelRect.sizeDelta.x, 185);
				AnimationProduct.gameObject.SetActive(false);
			}
			
			m_SelectingItem = null;
			m_InSelectMode = false;
		}
	}

	//Do the slot filling animation
	private void SetSpotAnimation(EditPlacementSpot spot, PlacementItem item)
	{
		DOTween.Sequence()
			.Append(AnimationProduct.rectTransform.DOMove(spot.transform.position, 0.5f))
			.Join(AnimationProduct.rectTransform.DOSizeDelta(new Vector2(120, 120), 0.5f))
			.AppendCallback(() =>
			{
				AnimationProduct.gameObject.SetActive(false);
				// Restores before SelectNewItem so select mode is cleared once the item lands.
				RestoreSelectScreen(true);
				SelectNewItem(spot, item);
			});
	}

	//Start procedure of using an item in a spot
	private void SelectNewItem(EditPlacementSpot spot, PlacementItem item)
	{
		//Reset the select state of the de-selected item
		foreach (EditPlacementCard card in m_Cards)
		{
			// Compared before spot.SetSelectedItem below, so this still sees the item being
			// replaced.
			if (card.GetItem() == spot.GetSelectedItem())
			{
				card.SetSelected(false);
			}

			if (card.GetItem() == item)
			{
				card.SetSelected(true);
			}
		}
		
		//Assign selected product to this placement spot
		spot.SetSelectedItem(item);
		// Changes the scene placement, not only the dialog state.
		m_OpenedPlacement.SetProduct(item, spot.PlacementSpot, true);
		
		//Track custom event
		string eventName = "product_use";
		Dictionary<string, object> eventParams = new Dictionary<string, object>();
		eventParams.Add("product", item.name);
		GameAnalytics.TrackCustomEvent(eventName, eventParams);
		
		GameUI.Current.OnPlamentItemChange();
	}

	//Let all item slots wobble during select screen
	private IEnumerator SpotWobble()
	{
		// Ends within about a second of select mode ending, then straightens the spots.
		while (m_InSelectMode)
		{
			foreach (var spot in m_SpotButtons)
			{
				spot.transform.DOPunchRotation(new Vector3(0, 0, 20f), 0.8f, vibrato:6);
			}
			
			yield return new WaitForSeconds(1f);
		}

		//Reset the rotations
		foreach (var spot in m_SpotButtons)
		{
			spot.transform.rotation = Quaternion.identity;
		}
	}

	public void OnSpotClick(EditPlacementSpot spot)
	{
		// Taps outside select mode, or after a spot was already picked, are ignored.
		if (!m_InSelectMode || m_SelectingItem == null)
			return;
		
		SetSpotAnimation(spot, m_SelectingItem);
		m_SelectingItem = null;
	}
}
