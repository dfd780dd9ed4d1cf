// The splash scene, built as the Unity scene holds it: a camera and the splash video (a three-second clip) with the
// intro animation that SplashScene passes on for a new profile.
using UnityEngine;
using UnityEngine.Video;

public static class SplashSceneBuilder
{
    public static void Build()
    {
        new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(AudioSource));
        var splash = new GameObject("Splash", typeof(VideoPlayer), typeof(SplashScene));
        VideoPlayer video = splash.GetComponent<VideoPlayer>();
        video.clip = new VideoClip { name = "Splash", length = 3 };
        SplashScene script = splash.GetComponent<SplashScene>();
        script.VideoSplash = video;
        script.IntroAnimation = Resources.Load<LevelAnimation>("Animations/IntroAnimation");
    }
}
