/*
 * Drags an item within its bin's bounds as the pointer moves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SearchBinDragItem : MonoBehaviour, IDragHandler
{
    [HideInInspector]
    public SearchBinStation Bin;

    public void OnDrag(PointerEventData eventData)
    {
        // The drag is mirrored and scaled: 100 pixels to the right moves the item 0.1 local units
        // toward -x, and vertical drags map to -z.
        var newPos = transform.localPosition + new Vector3(-eventData.delta.x * 0.001f, 0, -eventData.delta.y * 0.001f);
        newPos.x = Mathf.Clamp(newPos.x, Bin.BoundsMin.x, Bin.BoundsMax.x);
        newPos.y = Mathf.Clamp(newPos.y, Bin.BoundsMin.y, Bin.BoundsMax.y);
        newPos.z = Mathf.Clamp(newPos.z, Bin.BoundsMin.z, Bin.BoundsMax.z);

        transform.localPosition = newPos;
    }
}
