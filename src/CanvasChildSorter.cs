/*
 * Re-sorts this object's children every frame by local y, highest first, so UI elements lower on
 * screen come later in sibling order and draw on top; equal y falls back to descending instance ID
 * to keep a fixed order.
 */
using System.Collections.Generic;
using UnityEngine;

public class CanvasChildSorter : MonoBehaviour
{
    private void Update()
    {
        List<Transform> childList = new List<Transform>();
        for( int i = 0; i < transform.childCount; i++ )
        {
            childList.Add( transform.GetChild( i ) );
        }
        childList.Sort( ( x, y ) => y.localPosition.y == x.localPosition.y ? y.GetInstanceID().CompareTo( x.GetInstanceID() ) : y.localPosition.y.CompareTo( x.localPosition.y ) );
        for( int i = 0; i < childList.Count; i++ )
        {
            childList[i].SetSiblingIndex( i );
        }
    }
}
