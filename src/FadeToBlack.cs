/*
 * Timeline clip that, when it begins playing, asks the current Game to fade the screen in or out,
 * depending on the FadeToBlack flag copied from the asset.
 */
using UnityEngine;
using UnityEngine.Playables;
using System;

[Serializable]
public class FadeToBlackAsset : PlayableAsset
{
    public bool FadeToBlack = true;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
    {
        ScriptPlayable<FadeToBlackPlayable> playable = ScriptPlayable<FadeToBlackPlayable>.Create( graph );
        FadeToBlackPlayable fadeToBlackPlayable = playable.GetBehaviour();
        fadeToBlackPlayable.FadeToBlack = FadeToBlack;
        return playable;
    }
}

public class FadeToBlackPlayable : PlayableBehaviour
{
    public bool FadeToBlack = true;

    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        // Without a current Game the clip does nothing.
        if( Game.Current )
        {
            if( FadeToBlack )
            {
                // Black with zero alpha is set only on this branch; fading out keeps whatever
                // colour is already set.
                Game.Current.SetFadeScreenColor( new Color( 0f, 0f, 0f, 0f ) );
                Game.Current.FadeScreenIn();
            }
            else
            {
                Game.Current.FadeScreenOut();
            }
        }
    }
}
