/*
 * Builds a debug panel at start by cloning a button template under a parent once for each cheat.
 * Each clone is labelled and its click is wired to a method that edits shared player, quest, story
 * or notification state. A header button toggles the panel, and a smoothed frame time drives an
 * FPS label drawn on each GUI pass.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Cheats : MonoBehaviour
{
    public delegate void CheatFunction();

    public GameObject MainCheatButton;
    public RectTransform ButtonsParent;

    private float deltaTime;

    // Use this for initialization
    private void Start()
    {
        AddCheat("Add Coins", AddCoins);
        AddCheat("Add Diamonds", AddDiamonds);
        AddCheat("Add Experience", AddExperience);
        AddCheat("Deliver products", DeliverProducts);
        AddCheat("Complete quests", CompleteQuests);
        AddCheat("Skip Message Waits", SkipMessageWaitTimes);
        AddCheat("Reset profile", ResetProfile);
        AddCheat("Save", SaveGame);
        AddCheat("Notify", NotifyTest);
    }

    // Update is called once per frame
    void Update()
    {
        // Exponential moving average that takes a tenth of each new frame time, which steadies the
        // FPS readout; for example, an average of 0.020 and a 0.030 frame give 0.021.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    private void OnGUI()
    {
        int FPS = Mathf.RoundToInt(1f / deltaTime);
        // The label sits 20 pixels above the bottom edge of the screen.
        GUI.Label(new Rect(10, Screen.height - 20, 100, 20), "FPS: " + FPS.ToString());
    }

    public void OnOpenCheatsClick()
    {
        ButtonsParent.gameObject.SetActive(!ButtonsParent.gameObject.activeSelf);
    }

    private void AddCheat(string description, UnityEngine.Events.UnityAction cheatAction)
    {
        GameObject cheat = Instantiate(MainCheatButton, ButtonsParent);

        Button CheatButton = cheat.GetComponent<Button>();

        CheatButton.onClick.AddListener(cheatAction);
        // ColorBlock is a struct, so the copy is changed and then assigned back for the button to
        // pick it up.
        ColorBlock block = CheatButton.colors;
        block.normalColor = Color.white;
        CheatButton.colors = block;
        cheat.GetComponentInChildren<Text>().text = description;
    }

    private void AddCoins()
    {
        Player.Current.AddCoins(10000, "cheat", false);

        // The floaters start at the screen centre and show the same amount that was just credited.
        CurrencyOverview.Current.CreateCoinFloaters(new Vector3(Screen.width / 2, Screen.height / 2), 10000);
    }

    private void AddDiamonds()
    {
        Player.Current.AddDiamonds(1000, "cheat", false);

        CurrencyOverview.Current.CreateDiamondFloaters(new Vector3(Screen.width / 2, Screen.height / 2), 1000);
    }

    private void AddExperience()
    {
        // add half of the experience required for the next level
        var exp = (Player.Current.GetExperienceRequiredForLevel(Player.Current.GetPlayerLevel() + 1))/2;
        Player.Current.AddPlayerExperience(exp);

        CurrencyOverview.Current.CreateExperienceFloaters(new Vector3(Screen.width / 2, Screen.height / 2), exp);
    }

    private void DeliverProducts()
    {
        PlayerData pData = Player.Current.GetPlayerData();
        // The inner loop runs once per placement configuration and sets the same orders each time;
        // with no configurations, no order changes.
        foreach (ScenePlacementConfiguration config in pData.ScenePlacementConfiguration)
        {
            foreach (PendingOrder order in Player.Current.GetPendingOrders())
            {
                // Delivery time is set to the current Unix time, and the scheduled notification is
                // cancelled so it does not fire for a changed order.
                order.DeliveryTime = Game.Current.GetUnixTime();
                NotificationManager.CancelNotification(order.NotificationID);
            }
        }
    }

    private void CompleteQuests()
    {
        foreach (Quest activeQuest in Player.Current.GetPlayerData().ActiveQuests)
        {
            activeQuest.Progress = activeQuest.Target;
        }
    }

    private void SkipMessageWaitTimes()
    {
        foreach (Storyline storyline in StoryDatabase.GetDatabase().Storylines)
        {
            StorylineProgress progress = Player.Current.GetStorylineProgressForContact(storyline.ContactName);
            // Advances at most one message per use, and only when a next message exists and has a
            // delay. For example, at index 2 with 5 messages and a 30 minute delay on message 3,
            // the index becomes 3.
            bool hasMessage = progress.MessageIndex < storyline.Messages.Count - 1;
            bool isWaiting = hasMessage && storyline.Messages[progress.MessageIndex + 1].DelayInMinutes > 0;
            if (hasMessage && isWaiting)
            {
                progress.MessageIndex++;
            }
        }
    }

    private void ResetProfile()
    {
        Player.Current.Reset();

        // Skip tutorial level
        Player.Current.GetPlayerData().LevelsFinished = 2;

        // The save comes after the level change, so the reset profile persists with the tutorial
        // skipped.
        Player.Current.Save();

        // Refreshes the shown level from the reset player.
        CurrencyOverview.Current.SyncPlayerLevel();
    }

    private void SaveGame()
    {
        Player.Current.Save();
    }

    private void NotifyTest()
    {
        NotificationManager.ScheduleLocalNotification(NotificationManager.CreateNotification(10, VoxelBusters.NativePlugins.eNotificationRepeatInterval.NONE));
    }

    private void CancelNotifications()
    {
        NPBinding.NotificationService.CancelAllLocalNotification();
    }

    private void OpenTestScene()
    {
        SceneManager.LoadScene("TestScene");
    }
}
