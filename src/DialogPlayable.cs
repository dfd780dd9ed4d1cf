/*
 * Timeline clip that spawns a dialog prefab when the clip starts playing. When the clip pauses it
 * either destroys the dialog or, with WaitTillDestroyed, freezes the whole timeline until the
 * dialog reports its own destruction. The asset copies its two inspector fields into a fresh
 * behaviour for each playable. The behaviour keeps the graph handle from OnGraphStart so that the
 * destroy callback, which receives no playable, can restart the root.
 */
using UnityEngine;
using UnityEngine.Playables;
using System;

[Serializable]
public class DialogPlayableAsset : PlayableAsset
{
    public GameObject Prefab = null;
    public bool WaitTillDestroyed = false;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
    {
        ScriptPlayable<DialogPlayable> playable = ScriptPlayable<DialogPlayable>.Create( graph );
        DialogPlayable dialog = playable.GetBehaviour();
        dialog.Prefab = Prefab;
        dialog.WaitTillDestroyed = WaitTillDestroyed;
        return playable;
    }
}

public class DialogPlayable : PlayableBehaviour
{
    public GameObject Prefab = null;
    public bool WaitTillDestroyed = false;

    private GameObject          m_Instance = null;
    private Dialog              m_Dialog = null;

    private Playable            m_Playable;
    private bool                m_Waiting = false;

    public override void OnGraphStart(Playable playable)
    {
        m_Playable = playable;
    }

    public override void OnGraphStop(Playable playable)
    {
    }

    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        // Unity's null check also treats a destroyed instance as missing, so replaying the clip
        // after the dialog is gone spawns a new copy.
        if( !m_Instance )
        {
            m_Instance = UnityEngine.Object.Instantiate<GameObject>( Prefab );

            if( WaitTillDestroyed )
            {
                m_Dialog = m_Instance.GetComponent<Dialog>();
                if( !m_Dialog )
                {
                    Debug.LogError( "Opened dialog needs to derive from Dialog to receive a destroy callback!" );
                }
                else
                {
                    m_Dialog.OnDestroyCallback += OnDialogDestroy;
                }
            }
        }
    }

    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        if( m_Instance )
        {
            if( WaitTillDestroyed )
            {
                // Setting speed 0 on the root playable halts the entire timeline, not just this
                // clip; OnDialogDestroy sets it back to 1.
                playable.GetGraph().GetRootPlayable( 0 ).SetSpeed( 0d );
                m_Waiting = true;
            }
            else
            {
                UnityEngine.Object.Destroy( m_Instance );
            }
        }
    }

    public override void PrepareFrame(Playable playable, FrameData info)
    {
    }

    void OnDialogDestroy()
    {
        if( m_Waiting )
        {
            m_Playable.GetGraph().GetRootPlayable( 0 ).SetSpeed( 1d );
        }
    }
}
