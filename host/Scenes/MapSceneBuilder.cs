// The map scene, built as the Unity scene holds it: the camera, the map UI with its dialogs (missions, daily
// reward, story phone) and the location pointer template, and the store locations on the map. Buttons carry
// persistent onClick calls, as the inspector stores them, so that clones made by the scripts keep them.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class MapSceneBuilder
{
    /// <summary>
    /// Of all the objects built here, only the three dialogs start inactive, so GameHost.Find and
    /// Show skip them until a script opens one. The camera, buttons, indicators and map locations
    /// stay active from the start.
    /// </summary>
    public static void Build()
    {
        // The camera first: MapUI.Awake fetches its SwipeCamera through Camera.main.
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(AudioSource), typeof(SwipeCamera));
        camera.transform.position = new Vector3(0, 12, -10);
        camera.transform.rotation = Quaternion.Euler(50, 0, 0);
        var swipe = camera.GetComponent<SwipeCamera>();
        // Min and max share y 12 and the sensitivity has y 0, so only x and z have room to move.
        // The start point (0, 12, -10) lies inside the box.
        swipe.BoundsMin = new Vector3(-10, 12, -20);
        swipe.BoundsMax = new Vector3(10, 12, 0);
        swipe.Sensitivity = new Vector3(20, 0, 20);

        // With no parent, MapUI is a root object, so every command path into this UI starts
        // "MapUI/", as in "MapUI/MissionButton".
        MapUI map = Node("MapUI", null, typeof(Canvas), typeof(CanvasScaler), typeof(MapUI)).GetComponent<MapUI>();
        Transform ui = map.transform;
        // GameHost.ScreenPoint takes a UI object's transform.position as its screen point, so the
        // canvas root sits at the screen centre in pixels. Screen.width is an int, so an odd width
        // rounds down: 1081 gives 540.
        ui.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);

        // The template lives under a LocationPointers container and carries its alert and icon as
        // children, so a clone of it brings them along.
        GameObject pointer = Node("LocationPointer", Node("LocationPointers", ui).transform, typeof(Image), typeof(Button), typeof(MapLocationPointer));
        map.LocationPointerTemplate = pointer.GetComponent<MapLocationPointer>();
        map.LocationPointerTemplate.AlertIndicator = Node("Alert", pointer.transform, typeof(Image));
        map.LocationPointerTemplate.Icon = Node("Icon", pointer.transform, typeof(Image)).GetComponent<Image>();
        // Instantiate remaps references inside the cloned hierarchy, so a clone's button calls the
        // clone's own MapLocationPointer rather than the template's.
        Wire(pointer.GetComponent<Button>(), map.LocationPointerTemplate, "OnClick");

        map.MissionButton = Button("MissionButton", ui, map, "OpenQuestDialog");
        // The two buttons mirror each other: 300 to the left and right of the anchor, both 500
        // below it.
        map.MissionButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-300, -500);
        map.QuestIndicator = Node("QuestIndicator", map.MissionButton.transform, typeof(Image));
        map.PhoneButton = Button("PhoneButton", ui, map, "OpenStoryDialog");
        map.PhoneButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(300, -500);
        map.StoryIndicator = Node("StoryIndicator", map.PhoneButton.transform, typeof(Image));
        map.StoryIndicatorText = Label("Count", map.StoryIndicator.transform);

        // Each builder returns its dialog already inactive; MapUI gets only the component, not the
        // root object.
        map.QuestDialog = QuestDialog(ui);
        map.StoryDialog = StoryDialog(ui);
        map.DailyRewardDialog = DailyRewardDialog(ui);

        // The store and its story location on the map: tapping one (or its pointer) goes there.
        Location("Victoria", Vector3.zero);
        // Both names match scenes registered in GameHost.Setup, and SceneName is set from the same
        // string.
        Location("VictoriaStory", new Vector3(5, 0, 2));
    }

    static void Location(string scene, Vector3 position)
    {
        // A root object named after its scene, so "tap Victoria" finds it as a root without a
        // path. It has no RectTransform, so ScreenPoint maps it through Camera.main.
        var go = new GameObject(scene, typeof(BoxCollider), typeof(MapLocationButton));
        go.transform.position = position;
        // The collider makes GameHost.Tap send OnMouseDown, OnMouseUp and OnMouseUpAsButton to
        // this object.
        go.GetComponent<BoxCollider>().size = new Vector3(4, 3, 4);
        var location = go.GetComponent<MapLocationButton>();
        location.SceneName = scene;
        location.PointerOffset = new Vector3(0, 3, 0);
    }

    static QuestOverviewDialog QuestDialog(Transform ui)
    {
        GameObject root = Node("QuestDialog", ui, typeof(Image), typeof(QuestOverviewDialog));
        root.SetActive(false);
        var dialog = root.GetComponent<QuestOverviewDialog>();
        dialog.QuestUIElements = new System.Collections.Generic.List<QuestUI>();
        // Three rows, Quest1 to Quest3, at y 200, 0 and -200 (200 - 200 * i).
        for (int i = 0; i < 3; i++)
        {
            GameObject row = Node("Quest" + (i + 1), root.transform, typeof(Image), typeof(QuestUI));
            row.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 200 - 200 * i);
            var quest = row.GetComponent<QuestUI>();
            // Each row holds two groups: Active carries description, progress and reward, and
            // Collected carries the cooldown. A tap path goes through one of them, e.g.
            // "MapUI/QuestDialog/Quest2/Active/CollectButton".
            quest.ActiveQuestItems = Node("Active", row.transform);
            quest.DescriptionText = Label("Description", quest.ActiveQuestItems.transform);
            quest.ProgressBar = Node("ProgressBar", quest.ActiveQuestItems.transform, typeof(Image));
            quest.ProgressMask = Node("Mask", quest.ProgressBar.transform).GetComponent<RectTransform>();
            quest.ProgressText = Label("Progress", quest.ProgressBar.transform);
            quest.RewardTypeImage = Node("RewardType", quest.ActiveQuestItems.transform, typeof(Image)).GetComponent<Image>();
            quest.RewardAmountText = Label("RewardAmount", quest.ActiveQuestItems.transform);
            // Wired to this row's QuestUI, so each row's button collects only its own quest.
            quest.CollectButton = Button("CollectButton", quest.ActiveQuestItems.transform, quest, "CollectReward");
            quest.CollectedItems = Node("Collected", row.transform);
            quest.CooldownText = Label("Cooldown", quest.CollectedItems.transform);
            dialog.QuestUIElements.Add(quest);
        }
        // The phone dialog also has a CloseButton child, so tapping by bare name finds the first
        // active one. A full path picks one exactly.
        Button("CloseButton", root.transform, dialog, "Close");
        return dialog;
    }

    static DailyRewardDialog DailyRewardDialog(Transform ui)
    {
        GameObject root = Node("DailyRewardDialog", ui, typeof(Image), typeof(DailyRewardDialog));
        root.SetActive(false);
        var dialog = root.GetComponent<DailyRewardDialog>();
        dialog.Background = root.GetComponent<Image>();
        // Half-transparent black (alpha 0.6) behind the panel.
        dialog.Background.color = new Color(0, 0, 0, 0.6f);
        dialog.DailyRewardUI = Node("Panel", root.transform);
        // The single "Day" card under Cards is the template that DailyRewardDialog gets as
        // TemplateCard.
        GameObject card = Node("Day", Node("Cards", dialog.DailyRewardUI.transform).transform, typeof(Image), typeof(DailyRewardCard));
        dialog.TemplateCard = card.GetComponent<DailyRewardCard>();
        dialog.TemplateCard.Background = card.GetComponent<Image>();
        dialog.TemplateCard.LightRays = Node("LightRays", card.transform, typeof(Image)).GetComponent<Image>();
        dialog.TemplateCard.CheckBox = Node("CheckBox", card.transform, typeof(Image)).GetComponent<Image>();
        dialog.TemplateCard.CheckMark = Node("CheckMark", dialog.TemplateCard.CheckBox.transform, typeof(Image)).GetComponent<Image>();
        dialog.TemplateCard.Title = Label("Title", card.transform);
        dialog.TemplateCard.RewardAmount = Label("RewardAmount", card.transform);
        // Five gem amounts, one per entry.
        dialog.GemRewards = new[] { 5, 10, 15, 20, 30 };
        dialog.CollectButton = Button("CollectButton", dialog.DailyRewardUI.transform, dialog, "OnCollectClick");
        return dialog;
    }

    static StoryPhoneDialog StoryDialog(Transform ui)
    {
        GameObject root = Node("StoryPhoneDialog", ui, typeof(Image), typeof(StoryPhoneDialog));
        root.SetActive(false);
        var phone = root.GetComponent<StoryPhoneDialog>();
        phone.PhoneTimeText = Label("Time", root.transform);
        phone.PowerState = Node("Battery", root.transform, typeof(Image)).GetComponent<Image>();
        Button("CloseButton", root.transform, phone, "Close");

        phone.ContactsScreen = Node("Contacts", root.transform);
        phone.ContactContentRect = Node("Content", phone.ContactsScreen.transform).GetComponent<RectTransform>();
        GameObject contact = Node("Contact", phone.ContactContentRect, typeof(Image), typeof(Button), typeof(StoryPhoneContact));
        phone.ContactPrefab = contact.GetComponent<StoryPhoneContact>();
        // The template points back at the phone; clones keep that reference, since the phone lies
        // outside the cloned contact.
        phone.ContactPrefab.StoryDialog = phone;
        phone.ContactPrefab.ContactPicture = Node("Picture", contact.transform, typeof(Image)).GetComponent<Image>();
        phone.ContactPrefab.ContactName = Label("Name", contact.transform);
        phone.ContactPrefab.LastMessage = Label("LastMessage", contact.transform);
        phone.ContactPrefab.UnreadIndicator = Node("Unread", contact.transform, typeof(Image));
        phone.ContactPrefab.UnreadIndicatorText = Label("Count", phone.ContactPrefab.UnreadIndicator.transform);
        Wire(contact.GetComponent<Button>(), phone.ContactPrefab, "OnContactClick");
        phone.ContactEvenColor = new Color(0.9f, 0.9f, 0.95f);

        phone.ChatScreen = Node("Chat", root.transform);
        Button("BackButton", phone.ChatScreen.transform, phone, "OpenContactScreen");
        phone.ChatScreenContactName = Label("ContactName", phone.ChatScreen.transform);
        phone.ChatScreenContactPicture = Node("ContactPicture", phone.ChatScreen.transform, typeof(Image)).GetComponent<Image>();
        phone.ChatScrollRect = Node("Scroll", phone.ChatScreen.transform, typeof(ScrollRect)).GetComponent<ScrollRect>();
        // Contacts and chat both have a child named "Content", under different parents, so paths
        // must include Contacts or Scroll. Setting ScrollRect.content ties scrolling to this rect.
        phone.ChatContectRect = Node("Content", phone.ChatScrollRect.transform).GetComponent<RectTransform>();
        phone.ChatScrollRect.content = phone.ChatContectRect;
        // Both message templates, and the typing indicator, sit inside the chat content rect
        // itself.
        phone.ReceiveMessagePrefab = Message("Received", phone.ChatContectRect);
        phone.ReplyMessagePrefab = Message("Reply", phone.ChatContectRect);
        phone.TypingIndicator = Node("Typing", phone.ChatContectRect, typeof(Image)).GetComponent<RectTransform>();
        phone.TypingIndicatorText = Label("Dots", phone.TypingIndicator);
        // The overlay over the text field: tapping it sends the player's reply.
        phone.TapToContinueOverlay = Button("TapToContinue", phone.ChatScreen.transform, phone, "OnSendMessageClick").gameObject;
        return phone;
    }

    static StoryPhoneMessage Message(string name, Transform parent)
    {
        GameObject root = Node(name, parent, typeof(Image), typeof(StoryPhoneMessage));
        var message = root.GetComponent<StoryPhoneMessage>();
        message.MessageText = Label("Text", root.transform);
        // Wired to this message's own component, so each cloned message's visit button calls its
        // clone.
        message.VisitButton = Button("VisitButton", root.transform, message, "OnVisitClick").gameObject;
        message.FameStar = Node("FameStar", root.transform, typeof(Image));
        message.FamePriceText = Label("FamePrice", root.transform);
        return message;
    }

    // A UI object (RectTransform) with the given components under parent.
    static GameObject Node(string name, Transform parent, params Type[] components)
    {
        // The RectTransform is added at creation, which makes GameHost.ScreenPoint treat the
        // object as UI.
        var go = new GameObject(name, typeof(RectTransform));
        foreach (Type type in components)
            go.AddComponent(type);
        // worldPositionStays false keeps the new object's local values, so it starts at its
        // parent's origin.
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    static Text Label(string name, Transform parent)
    {
        return Node(name, parent, typeof(Text)).GetComponent<Text>();
    }

    static Button Button(string name, Transform parent, UnityEngine.Object target, string method)
    {
        // Each button gets an Image as well as a Button.
        var button = Node(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        Wire(button, target, method);
        return button;
    }

    // The inspector's wiring: a persistent call, which Instantiate carries to clones.
    static void Wire(Button button, UnityEngine.Object target, string method)
    {
        // The method is named by string; target is the object whose method the button calls.
        button.onClick.AddPersistentCall(target, method, null);
    }
}
