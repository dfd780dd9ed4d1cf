/*
 * A placement item that retextures the spot's connected object instead of spawning a copy of
 * itself.
 */
using UnityEngine;

public class PlacementTexture : PlacementItem
{
    public Texture2D Texture;
    public Vector2 Tiling = new Vector2(1,1);

	public override Sprite GetStoreProductIcon()
	{
		if(!StoreProductIcon)
        {
            // Without a set icon, a centred sprite over the whole texture is created on every
            // call.
            return Sprite.Create(Texture, new Rect(0,0,Texture.width, Texture.height), new Vector2(0.5f,0.5f));
        }

		return base.GetStoreProductIcon();
	}
	
	public override void SetProduct(Placement placement, PlacementSpot spot)
	{
		if(spot.ConnectedObject)
        {
            Renderer renderer = spot.ConnectedObject.GetComponent<Renderer>(); 
            if(renderer)
            {
                // Copies the shared material first, so only this renderer gets the new texture and
                // tiling.
                renderer.material = new Material(renderer.sharedMaterial);
                renderer.material.mainTexture = Texture;
                renderer.material.mainTextureScale = Tiling;
            }
        }
        else
        {
            Debug.LogError("Spot has no connected object to change the texture!");
        }
        // The item is still recorded on the spot when the texture could not be applied.
        spot.Item = this;
	}
}
