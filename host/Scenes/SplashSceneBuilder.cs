// The splash scene, built as the Unity scene holds it: a camera and the splash video with the intro animation.
using UnityEngine;
using UnityEngine.Video;

public static class SplashSceneBuilder
{
    public static void Build()
    {
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(AudioSource));
        var splash = new GameObject("Splash", typeof(VideoPlayer), typeof(SplashScene));
        SplashScene script = splash.GetComponent<SplashScene>();
        script.VideoSplash = splash.GetComponent<VideoPlayer>();
        GameObject intro = Resources.Load<GameObject>("Animations/IntroAnimation");
        script.IntroAnimation = intro != null ? intro.GetComponent<LevelAnimation>() : null;
    }
}
