using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Map scene controller: shows startup dialogs, keeps indicators current and exposes itself through
/// Current for location buttons.
/// </summary>
public class MapUI : MonoBehaviour {

    public static MapUI Current;

    public MapLocationPointer LocationPointerTemplate;

    public Button MissionButton;
    public Button PhoneButton;
    public QuestOverviewDialog QuestDialog;
    public GameObject QuestIndicator;
    public StoryPhoneDialog StoryDialog;
    public GameObject StoryIndicator;
    public Text StoryIndicatorText;
    public DailyRewardDialog DailyRewardDialog;

    //Fetched from the main camera on awake
    [HideInInspector]
    public SwipeCamera SwipeCamera;

    // Use this for initialization
    void Awake()
    {
        Current = this;
        // Must run in Awake, before the Start methods of location buttons and pointers that use
        // Game and Player.
        Game.Initialize();

        SwipeCamera = Camera.main.GetComponent<SwipeCamera>();
    }

    void Start () {
        Game.Current.FadeScreenOut();

        CurrencyOverview.Current.Show(true, true, true);

        SetIndicators();
        CurrencyOverview.Current.SyncPlayerLevel();

        //Hide the location pointer template since we'll never want to show this one
        LocationPointerTemplate.gameObject.SetActive(false);

        //Start tutorial steps
        Game.Current.ShowTutorial("map_scene");
        // All three tutorial requests are made; whatever they showed is checked afterward.
        Game.Current.ShowTutorial("story_phone", PhoneButton);
        Game.Current.ShowTutorial("mission_menu", MissionButton);

        //If we didn't show a tutorial, show something else
        if(!Game.Current.ShowingTutorialOrMessage())
        {
            //Check for a daily reward first
            if (Player.Current.HasDailyReward())
            {
                DailyRewardDialog.gameObject.SetActive(true);
                DailyRewardDialog.Open();
            }
            //Then check if we need to ask for a review
            else if(!Player.Current.GetPlayerData().RatedGame && Player.Current.GetPlayerData().LevelsFinished > 14)
            {
                Instantiate(Resources.Load<GameObject>("UI/RatingDialog"), this.transform);
            }
            //Then check for news messages
            else
            {
                var message = Player.Current.GetNewsMessage();

                // An empty string means there is no unseen news message.
                if (message != string.Empty)
                {
                    Game.Current.ShowMessage(message);
                    // Marks the message as seen so it is not shown again next time the map opens.
                    Player.Current.SetLatestSeenNewsMessage(message);
                }
            }
        }
    }

    // Update is called once per frame
    void Update () {
        if(SwipeCamera)
        {
            // Swiping the map is locked while the quest or story dialog is open.
            SwipeCamera.AllowFreeMoving = !HasOpenDialog();
        }
    }

    public void OnApplicationFocus(bool focus)
    {
        // Returning to the app refreshes counts that may have changed while it was in the
        // background; the null check skips this before the player exists.
        if(focus && Player.Current != null)
        {
            SetIndicators();
        }
    }

    public void SetIndicators()
    {
        //Set the active state for the quest indicator depending on the amount of completed quests
        int completedQuests = Player.Current.GetAmountOfCompletedUncollectedQuests();
        QuestIndicator.SetActive(completedQuests > 0);

        int unreadMessages = Player.Current.GetTotalUnreadMessages();
        StoryIndicator.SetActive(unreadMessages > 0);
        StoryIndicatorText.text = unreadMessages.ToString();
    }

    public void OpenQuestDialog()
    {
        QuestIndicator.SetActive(false);

        QuestDialog.gameObject.SetActive(true);
        QuestDialog.Open();
        // Quest and story dialogs are exclusive, so opening one closes the other.
        StoryDialog.Close();
    }

    public void OpenStoryDialog()
    {
        StoryIndicator.SetActive(false);

        StoryDialog.gameObject.SetActive(true);
        StoryDialog.Open();
        QuestDialog.Close();
    }

    bool HasOpenDialog()
    {
        return QuestDialog.Opened || StoryDialog.Opened;
    }

    public void CreateLocationPointer(MapLocationButton button)
    {
        var l = Instantiate(LocationPointerTemplate.gameObject, LocationPointerTemplate.transform.parent).GetComponent<MapLocationPointer>();
        l.gameObject.SetActive(true);
        l.Init(button);
    }
}
