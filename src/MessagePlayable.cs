/*
 * A Timeline clip that shows a message balloon at a target while the clip plays. The asset copies
 * its settings into a MessagePlayable behaviour and resolves the target through the graph. When
 * the clip ends with WaitForClick set, the whole graph is paused by setting the root playable's
 * speed to zero and a tap prompt is shown. The next user input reported by Level then destroys the
 * balloon and resumes playback. Without WaitForClick, the balloon is destroyed when the clip
 * pauses.
 */
using UnityEngine;
using UnityEngine.Playables;

[System.Serializable]
public class MessagePlayableAsset : PlayableAsset
{
    public string Message;
    public ExposedReference<GameObject> Target;
    public Vector3 Offset;
    public bool WaitForClick;
    public float BalloonScale = 1.0f;
    public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
    {
        var playable = ScriptPlayable<MessagePlayable>.Create(graph);
        var message = playable.GetBehaviour();

        message.Message = Message;
        // Target is an exposed reference, so it is resolved through the graph's resolver, which
        // ties it to scene objects bound on the director.
        message.Target = Target.Resolve(graph.GetResolver());
        message.Offset = Offset;
        message.WaitForClick = WaitForClick;
        message.BalloonScale = BalloonScale;

        return playable;
    }
}

public class MessagePlayable : PlayableBehaviour
{
    public string Message;
    public GameObject Target;
    public Vector3 Offset;
    /// <summary>
    /// CreatePlayable always overwrites this with the asset's value.
    /// </summary>
    public bool WaitForClick = true;
    public float BalloonScale;
    bool m_HoldingForClick;
    bool m_Playing;
    Playable m_Playable;
    GameObject m_Balloon;
    bool m_3DBalloon = false;
    
    /// <summary>
    /// The input handler is subscribed once per graph start and unsubscribed at graph stop.
    /// </summary>
    public override void OnGraphStart(Playable playable)
    {
        if(WaitForClick)
        {
            Level.Current.OnUserInput += OnUserInput;
        } 
    }

    public override void OnGraphStop(Playable playable)
    {
        if(WaitForClick)
        {
            Level.Current.OnUserInput -= OnUserInput;
        }
        if (m_Balloon)
        {
            GameObject.DestroyImmediate(m_Balloon.gameObject);
        }
    }

    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        m_Playable = playable;
        m_Playing = true;

        // The balloon is created once and reused if the clip plays again while it still exists;
        // the scale is reapplied on every play.
        if(!m_Balloon)
        {
            m_Balloon = CreateBalloon();
        }
        
        m_Balloon.transform.localScale = new Vector3(BalloonScale, BalloonScale, BalloonScale);

        UpdateBalloonPosition(); 
    }

    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        // Clearing this lets OnUserInput tell an early tap from the awaited one.
        m_Playing = false;

        if(m_Balloon!= null && WaitForClick)
        {
            // Speed zero on root playable 0 halts the whole timeline until OnUserInput sets it
            // back to 1.
            playable.GetGraph().GetRootPlayable(0).SetSpeed(0);
            m_HoldingForClick = true;
            if (GameUI.Current)
            {
                GameUI.Current.ShowTapToContinue();
            }
        }
        else if (m_Balloon != null)
        {
            GameObject.Destroy(m_Balloon.gameObject);
        }
    }

    public override void PrepareFrame(Playable playable, FrameData info)
    {
        UpdateBalloonPosition();
    }

    public void UpdateBalloonPosition()
    {
        if (m_3DBalloon && m_Balloon)
        {
            m_Balloon.transform.rotation = GetCameraTransform().rotation;
            if(Target)
            {
                m_Balloon.transform.position = Target.transform.position + Offset;
            }
        }
    }

    public override void OnPlayableDestroy(Playable playable)
    {
        // Also covers a playable destroyed while its balloon is still shown, such as while it
        // waits for a tap.
        if (m_Balloon)
        {
            GameObject.DestroyImmediate(m_Balloon.gameObject);
        }
    }

    void OnUserInput()
    {
        // A tap while the clip still plays destroys the balloon early. Because the destroyed
        // balloon then compares equal to null, the pause step does not hold for a click and the
        // timeline keeps running.
        if(m_Playing)
        {
            //Someone evilly clicked too fast. Destroy the balloon
            if(WaitForClick)
            {
                GameObject.Destroy(m_Balloon.gameObject);
            }
        } 
        else if(m_HoldingForClick)
        {
            GameObject.Destroy(m_Balloon.gameObject);
            // Resumes the same root playable that was paused, then clears the hold so later taps
            // do nothing.
            m_Playable.GetGraph().GetRootPlayable(0).SetSpeed(1);
            m_HoldingForClick = false;
            if (GameUI.Current)
            {
                GameUI.Current.HideTapToContinue();
            }
        }
    }
    
    GameObject CreateBalloon()
    {
        var balloon = Level.Current.CreateNewMessageBalloon();
        var balloonGO = balloon.gameObject;
        // The balloon follows Target with Offset, so Target must already be resolved.
        balloon.SetTarget(Target.transform, Offset);
        balloon.SetText(Message);
        return balloonGO;
    }

    Transform GetCameraTransform()
    {
        return Level.Current.MainCamera.transform;
    }

}
