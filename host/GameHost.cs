// The host's side of Unity: scene builders, frames, and the player's commands (taps go where Unity's
// EventSystem and physics would send them).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GameHost
{
    public const string FirstScene = "SplashScene";

    public static void Setup(string dataDir, bool development)
    {
        Directory.CreateDirectory(dataDir);
        EngineHost.PersistentDataPath = dataDir;
        EngineHost.IsDevelopmentBuild = development;
        EngineHost.RegisterScene(FirstScene, SplashSceneBuilder.Build);
        EngineHost.RegisterScene("Victoria", () => StoreSceneBuilder.Build(true));
        EngineHost.RegisterScene("VictoriaStory", () => StoreSceneBuilder.Build(false));
        EngineHost.RegisterScene("MapScene", MapSceneBuilder.Build);
    }

    public static void Begin() { EngineHost.Start(FirstScene); }

    public static void Wait(float seconds)
    {
        int frames = Math.Max(1, (int)Math.Round(seconds / EngineHost.FrameStep));
        for (int i = 0; i < frames; i++)
            EngineHost.Step();
    }

    public static void Quit() { EngineHost.Quit(); }

    /// <summary>Runs one command line; false on quit.</summary>
    public static bool Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return true;
        try
        {
            switch (words[0])
            {
                case "wait": Wait(Number(words, 1, 1)); break;
                case "tap": Tap(Require(PathOf(words, 0))); break;
                case "drag": Drag(Require(PathOf(words, 2)), new Vector2(Number(words, words.Length - 2, 0), Number(words, words.Length - 1, 0))); break;
                case "rub": Rub(Require(PathOf(words, words.Length > 2 ? 1 : 0)), words.Length > 2 ? Number(words, words.Length - 1, 1) : 1); break;
                case "key": EngineHost.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); Wait(0); break;
                case "show": Console.Write(Show()); break;
                case "time": Console.WriteLine(ServerTime()); break;
                case "notifications": Console.Write(Notifications()); break;
                case "open": NPBinding.NotificationService.OpenNotification(words[1]); Wait(0); break;
                case "pause": EngineHost.Pause(true); break;
                case "resume": EngineHost.Pause(false); break;
                case "quit": return false;
                default: Console.WriteLine("[Host] unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException || e is InvalidOperationException || e is FormatException)
        {
            Console.WriteLine("[Host] " + e.Message);
        }
        return true;
    }

    static float Number(string[] words, int index, float fallback)
    {
        return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : fallback;
    }

    /// <summary>The path that follows the command word, spaces and all, before the given number of trailing arguments.</summary>
    static string PathOf(string[] words, int trailing)
    {
        return string.Join(" ", words, 1, Math.Max(1, words.Length - 1 - trailing));
    }

    static GameObject Require(string path)
    {
        GameObject target = Find(path);
        if (target == null)
            throw new ArgumentException("no active object at " + path);
        return target;
    }

    /// <summary>An active object by its path from a root ("InGameUICanvas(Clone)/StartShiftButton"), or the first
    /// active object of that name anywhere. "Name#2" in a path is the third active child of that name (0 counts first).</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        foreach (GameObject root in EngineHost.GetRootObjects().Where(r => r.activeInHierarchy))
        {
            Transform current = root.name == parts[0] ? root.transform : null;
            for (int i = 1; current != null && i < parts.Length; i++)
                current = Child(current, parts[i]);
            if (current != null)
                return current.gameObject;
        }
        if (parts.Length == 1)
            foreach (GameObject root in EngineHost.GetRootObjects().Where(r => r.activeInHierarchy))
            {
                Transform found = Descendants(root.transform).FirstOrDefault(t => t.gameObject.activeInHierarchy && t.name == path);
                if (found != null)
                    return found.gameObject;
            }
        return null;
    }

    static Transform Child(Transform parent, string part)
    {
        int hash = part.LastIndexOf('#'), index = 0;
        if (hash > 0 && int.TryParse(part.Substring(hash + 1), out index)) part = part.Substring(0, hash);
        return Children(parent).Where(c => c.gameObject.activeInHierarchy && c.name == part).ElementAtOrDefault(index);
    }

    static IEnumerable<Transform> Children(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
            yield return parent.GetChild(i);
    }

    static IEnumerable<Transform> Descendants(Transform parent)
    {
        foreach (Transform child in Children(parent))
        {
            yield return child;
            foreach (Transform grandChild in Descendants(child))
                yield return grandChild;
        }
    }

    /// <summary>Where the object is on screen: a UI object by its canvas position, a scene object through the main camera.</summary>
    public static Vector3 ScreenPoint(GameObject target)
    {
        if (target.GetComponent<RectTransform>() != null || Camera.main == null)
            return target.transform.position;
        return Camera.main.WorldToScreenPoint(target.transform.position);
    }

    /// <summary>Press and release over the object: pointer handlers and Button.onClick for UI, OnMouseDown/OnMouseUp
    /// for a collider, and the mouse buttons that scripts read through Input.</summary>
    public static void Tap(GameObject target)
    {
        Vector3 point = ScreenPoint(target);
        var data = new PointerEventData { position = point, pressPosition = point };
        EngineHost.SetMouse(point, true);
        EngineHost.Step();
        bool collider = target.GetComponent<Collider>() != null;
        // As Unity's EventSystem: the press goes to the first down handler up the chain, else to the click handler;
        // the click follows only when the press went to the click handler.
        GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
        if (collider) EngineHost.SendMessage(target, "OnMouseDown");
        EngineHost.SetMouse(point, false);
        EngineHost.Step();
        if (target == null || !target.activeInHierarchy) return;
        if (pressed != null) ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
        if (pressed != null && pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
            ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
        if (collider)
        {
            EngineHost.SendMessage(target, "OnMouseUp");
            EngineHost.SendMessage(target, "OnMouseUpAsButton");
        }
        EngineHost.Step();
    }

    /// <summary>Drags from the object by delta pixels over ten frames, with the mouse held.</summary>
    public static void Drag(GameObject target, Vector2 delta)
    {
        Vector3 start = ScreenPoint(target);
        var data = new PointerEventData { position = start, pressPosition = start };
        EngineHost.SetMouse(start, true);
        EngineHost.Step();
        ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
        for (int i = 1; i <= 10 && target != null; i++)
        {
            Vector3 point = start + new Vector3(delta.x * i / 10f, delta.y * i / 10f, 0);
            data.delta = new Vector2(delta.x / 10f, delta.y / 10f);
            data.position = point;
            EngineHost.SetMouse(point, true);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.dragHandler);
            EngineHost.Step();
        }
        EngineHost.SetMouse(data.position, false);
        if (target != null) ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
        EngineHost.Step();
    }

    /// <summary>Rubs over the object with the mouse held for the given seconds (a polishing gesture).</summary>
    public static void Rub(GameObject target, float seconds)
    {
        Vector3 centre = ScreenPoint(target);
        int frames = Math.Max(2, (int)(seconds / EngineHost.FrameStep));
        for (int i = 0; i < frames; i++)
        {
            EngineHost.SetMouse(centre + new Vector3((i % 2 == 0 ? 40 : -40), (i % 4 < 2 ? 20 : -20), 0), true);
            EngineHost.Step();
        }
        EngineHost.SetMouse(centre, false);
        EngineHost.Step();
    }

    /// <summary>The active scene, the active objects and every visible Text.</summary>
    public static string Show()
    {
        var text = new System.Text.StringBuilder();
        text.AppendLine("[Show] scene " + SceneManager.GetActiveScene().name + ", time scale " + Time.timeScale);
        if (Camera.main != null) text.AppendLine("[Show] camera at " + Xyz(Camera.main.transform.position) + ", rotation " + Xyz(Camera.main.transform.rotation.eulerAngles));
        foreach (GameObject root in EngineHost.GetRootObjects().Where(r => r.activeInHierarchy))
            ShowTree(root.transform, "  ", text);
        return text.ToString();
    }

    static string Xyz(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z); }

    static void ShowTree(Transform node, string indent, System.Text.StringBuilder text)
    {
        Text label = node.GetComponent<Text>();
        Image image = node.GetComponent<Image>();   // a picture the player reads, e.g. the products an order balloon asks for
        text.AppendLine(indent + node.name + (label != null && label.enabled && !string.IsNullOrEmpty(label.text) ? " \"" + label.text + "\"" : "")
            + (image != null && image.enabled && image.sprite != null ? " [" + image.sprite.name + "]" : ""));
        // An object scaled to nothing (a button that grows in after a delay) is not on screen yet.
        foreach (Transform child in Children(node).Where(c => c.gameObject.activeSelf && c.localScale != Vector3.zero))
            ShowTree(child, indent + "  ", text);
    }

    /// <summary>Whether Game has synced with the time server, and the game's Unix time against this machine's clock.</summary>
    public static string ServerTime()
    {
        long game = Game.Current.GetUnixTime(), device = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        return "[Host] time synced " + Game.Current.HasSyncedTime() + ", game time " + DateTimeOffset.FromUnixTimeMilliseconds(game).ToString("u")
            + " (" + ((game - device) / 60000) + " min from this machine's clock)";
    }

    public static string Notifications()
    {
        var text = new System.Text.StringBuilder();
        foreach (var notification in NPBinding.NotificationService.Scheduled)
            text.AppendLine("[Notification] " + notification.GetNotificationID() + " at " + notification.FireDate.ToString("u") + ": " + notification.AlertBody);
        return text.ToString();
    }
}
