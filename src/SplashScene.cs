using UnityEngine;
using UnityEngine.Video;

public class SplashScene : MonoBehaviour {

    public VideoPlayer VideoSplash;
    public LevelAnimation IntroAnimation;

    bool m_SplashShown = false;
    bool m_LoadingMapScene;

    // Use this for initialization
    void Start () {
        // Game is initialized before the splash finishes, so the callback can use Game and Player.
        Game.Initialize();

        VideoSplash.Prepare();
        // The end of the video is what starts the next scene.
        VideoSplash.loopPointReached += VideoSplash_loopPointReached;
    }

    private void VideoSplash_loopPointReached(VideoPlayer source)
    {
        // The fade after the splash is set to opaque white.
        Game.Current.SetFadeScreenColor(new Color(1, 1, 1, 1));

        //For the first two levels load the main game scene play the animation
        if (Player.Current.GetPlayerData().LevelsFinished == 0)
        {
            Game.Current.LoadAnimationScene("Victoria", IntroAnimation, false);
        }
        else if(Player.Current.GetPlayerData().LevelsFinished == 1)
        {
            Game.Current.LoadScene("Victoria", false);
        }
        //Else load the map scene
        else
        {
            Game.Current.LoadScene("MapScene", false);
        }
    }

    // Update is called once per frame
    void Update () {
		// Play is called only once, after preparation completes; m_SplashShown keeps later frames
		// from restarting it.
		if(VideoSplash.isPrepared && !m_SplashShown)
        {
            VideoSplash.Play();
            m_SplashShown = true;
        }
	}
}
