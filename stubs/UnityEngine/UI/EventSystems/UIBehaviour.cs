// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour: the MonoBehaviour base of the UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        // Active in the hierarchy and enabled, as Unity's UIBehaviour.IsActive.
        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }
}
