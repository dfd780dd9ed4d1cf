/*
 * Base for dialogs: Close runs the overridable OnClose hook and then OnCloseCallback without
 * destroying anything, while DestroyDialog runs OnDestroyCallback before destroying the
 * GameObject.
 */
using UnityEngine;

public class Dialog : MonoBehaviour
{
    public System.Action OnCloseCallback;
    public System.Action OnDestroyCallback;

    public void Close()
    {
        OnClose();
        if( OnCloseCallback != null )
        {
            OnCloseCallback.Invoke();
        }
    }

    public virtual void OnClose()
    {
    }

    public void DestroyDialog()
    {
        if( OnDestroyCallback != null )
        {
            OnDestroyCallback.Invoke();
        }
        Destroy( gameObject );
    }
}
