using UnityEngine;
using UnityEngine.UI;

public class UIParticleLayer : MonoBehaviour {

    public RawImage ParticleLayer;
    [HideInInspector]
    public RenderTexture ParticleLayerTexture;

    private void Awake()
    {
        // A screen-sized render texture with no depth buffer, shown through the RawImage, so
        // particles draw on top of the UI.
        ParticleLayerTexture = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
        ParticleLayer.texture = ParticleLayerTexture;
    }

    private void OnDestroy()
    {
        // The render texture is not freed with the layer on its own.
        Destroy(ParticleLayerTexture);
    }

    /// <summary>
    /// screenPosition is in screen pixels and becomes a world point through the UI particle camera.
    /// </summary>
    public GameObject AddParticle(GameObject prefab, Vector3 screenPosition, bool fixedToCamera = false)
    {
        var o = Instantiate(prefab);

        //Set the particle's parent to the camera if we want to axis align it to the camera
        if(fixedToCamera)
        {
            // Parenting to the camera makes the particle follow the camera; otherwise it stays
            // where it was spawned in the world.
            o.transform.parent = Level.Current.UiParticleCamera.transform;
        }
        //Place the particle in the correct spot
        o.transform.position = Level.Current.UiParticleCamera.ScreenToWorldPoint(screenPosition);

        return o;
    }
}
