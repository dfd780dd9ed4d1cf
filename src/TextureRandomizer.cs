/*
 * On start, gives each configured renderer its own copy of its material, with the main texture
 * picked at random from that set's list.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureRandomizerSet
{
    public GameObject TargetObject = null;
    public Texture2D[] Textures = null;
}

public class TextureRandomizer : MonoBehaviour
{
    public TextureRandomizerSet[] Sets = null;

    // On spawn select a random texture
    void Start ()
    {
        foreach( TextureRandomizerSet set in Sets )
        {
            // Sets with fewer than two textures keep their current material.
            if( set.TargetObject && set.Textures.Length > 1 )
            {
                Renderer objectRenderer = set.TargetObject.GetComponent<Renderer>();
                Material objectMat = new Material( objectRenderer.material );
                objectMat.mainTexture = set.Textures[UnityEngine.Random.Range( 0, set.Textures.Length )];
                objectRenderer.material = objectMat;
            }
        }
	}
}
