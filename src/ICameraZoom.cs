using UnityEngine;

/// <summary>
/// A work object that the camera zooms to while the hero works on it.
/// </summary>
public interface ICameraZoom
{
    Transform GetCameraZoomLocation();
}
