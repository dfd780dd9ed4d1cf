// The map scene, built as the Unity scene holds it.
using UnityEngine;

public static class MapSceneBuilder
{
    public static void Build()
    {
        new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(AudioSource));
    }
}
