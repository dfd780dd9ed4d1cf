/*
 * At start, gives each listed object its own copy of its shared material and sets that copy's main
 * texture to Texture.
 */
using UnityEngine;

public class ChangeTextureItem : MonoBehaviour
{
    public GameObject[] Objects;
    public Texture Texture;

    private void Start()
    {
        foreach(GameObject productObject in Objects)
        {
            var renderer = productObject.GetComponent<Renderer>();
            renderer.material = new Material(renderer.sharedMaterial);
            renderer.material.mainTexture = Texture;
        }
    }
}
