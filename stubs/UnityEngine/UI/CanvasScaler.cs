// Stand-in for Unity's UnityEngine.UI.CanvasScaler: present on a canvas; there is no scaling to do.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
    }
}
