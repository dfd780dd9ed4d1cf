/*
 * Base for gestures. StartGesture marks the gesture active and resets it, which shows the
 * HideObjectsWhenDone objects and hides the ShowObjectsWhenDone ones. Complete swaps them back,
 * raises OnComplete and plays an optional clip.
 */
using UnityEngine;

public class Gesture : MonoBehaviour
{
    public delegate void OnCompleteDelegate(Gesture gesture);

    public AudioClip OnCompleteAudioClip;

    public GameObject[] HideObjectsWhenDone;
    public GameObject[] ShowObjectsWhenDone;  

    public OnCompleteDelegate OnComplete;

    [HideInInspector]
    public bool Active, Completed;

    public virtual void StartGesture()
    {
        Active = true;

        ResetGesture();
    }

    public virtual void ResetGesture()
    {
        Completed = false;

        //Hides objects when player restarts
        HideOrShowObjects(HideObjectsWhenDone, true);

        HideOrShowObjects(ShowObjectsWhenDone, false);
    }

    public virtual void Complete()
    {
        // The guard makes repeated calls do nothing until ResetGesture clears Completed.
        if (Completed == false)
        {
            HideOrShowObjects(HideObjectsWhenDone, false);

            HideOrShowObjects(ShowObjectsWhenDone, true);

            if (OnComplete != null)
            {
                OnComplete(this);
            }

            if (OnCompleteAudioClip)
            {
                Level.Current.GetMainAudioSource().PlayOneShot(OnCompleteAudioClip);
            }

            // Set after the callback, so a handler still sees Completed false and Active true.
            Completed = true;
            Active = false;
        }        
    }

    private void HideOrShowObjects(GameObject[] objects, bool show)
    {
        foreach (var item in objects)
        {
            item.SetActive(show);
        }
    }
}
