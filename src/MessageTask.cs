/*
 * Shows a text balloon, optionally pinned above a target object, until the player clicks or a set
 * time runs out. The two-argument constructor waits for a click and shows the tap-to-continue
 * prompt, and the three-argument one counts down a duration instead. The balloon is created in
 * OnStart and destroyed in OnFinish, OnCancel and OnSkip. Target, text and offset round-trip
 * through JSON, with the target looked up again by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageTask : Task
{
    private GameObject m_Target;
    private string m_Text;
    private float m_Duration;
    private Vector3 m_OverheadOffset;

    private MessageBalloon m_Balloon;

    /// <summary>
    /// Seconds of updates so far, counted only on frames that do not end the task; clicks are
    /// ignored until this passes 0.1.
    /// </summary>
    private float m_UpTime = 0;

    /// <summary>
    /// Only the duration constructor clears this; a task loaded from JSON keeps true because no
    /// duration is saved.
    /// </summary>
    private bool m_RequiresInput = true;

    public MessageTask()
    {
    }

    public MessageTask(GameObject target, string text)
    {
        m_Target = target;
        m_Text = text;
    }
    public MessageTask(GameObject target, string text, float duration)
    {
        m_Target = target;
        m_Text = text;
        m_Duration = duration;
        m_RequiresInput = false;
    }

    public override bool OnStart()
    {
        // In the shop-edit state no balloon is made, and returning true finishes the task at once.
        if (Level.Current.GetGameState() == GameState.EditShop)
            return true;
        // OnPreview calls OnStart again, and this check keeps a second call from creating another
        // balloon.
        if (m_Balloon == null)
        {
            m_Balloon = Level.Current.CreateNewMessageBalloon();
        }
        if (m_Target != null)
        {
            var workObject = m_Target.GetComponent<WorkObject>();
            m_Balloon.SetTarget(m_Target.transform, m_OverheadOffset);
        }
        m_Balloon.SetText(m_Text);
        if (m_RequiresInput)
        {
            if(GameUI.Current)
                GameUI.Current.ShowTapToContinue();
        }

        return false;
    }

    public override bool OnUpdate()
    {
        if (m_RequiresInput)
        {
            if (Input.GetMouseButtonDown(0) && m_UpTime > 0.1f)
            {
                return true;
            }
        }
        else
        {
            // Example: a duration of 2 at 60 fps reaches 0 after about 120 frames; a duration of 0
            // ends on the first update.
            m_Duration -= Time.deltaTime;
            if (m_Duration <= 0)
            {
                return true;
            }
        }

        m_UpTime += Time.deltaTime;
        return false;
    }

    public override void OnFinish()
    {
        if(m_Balloon)
            Object.Destroy(m_Balloon.gameObject);
        if (m_RequiresInput)
        {
            if (GameUI.Current)
                GameUI.Current.HideTapToContinue();
        }
    }

    public override void OnCancel()
    {
        OnFinish();
    }

    public override void OnSkip()
    {
        if (m_Balloon)
            Object.Destroy(m_Balloon.gameObject);
    }

    public override void SaveToJSON(SimpleJSON.JSONObject saveObject)
    {
        if (m_Target != null)
        {
            saveObject.Add("target", new SimpleJSON.JSONString(m_Target.name));
        }
        if(m_Text != null)
            saveObject.Add("text", new SimpleJSON.JSONString(m_Text));
        saveObject.Add("offset", SimpleJSON.JSON.Vector3ToObject(m_OverheadOffset));
    }

    public override void LoadFromJSON(SimpleJSON.JSONObject loadObject)
    {
        if (loadObject["target"].IsString)
        {
            // GameObject.Find gives null when no active object has that name, and OnStart then
            // shows the balloon without a target.
            m_Target = GameObject.Find(loadObject["target"]);
        }
        if (loadObject["text"].IsString)
        {
            m_Text = loadObject["text"];
        }
        if (loadObject["offset"].IsObject)
        {
            m_OverheadOffset = SimpleJSON.JSON.ObjectToVector3(loadObject["offset"].AsObject);
        }
    }

    public override void OnPreview()
    {
        OnStart();
    }
}
