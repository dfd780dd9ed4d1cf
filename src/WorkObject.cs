using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// A clickable spot that sends the work character to its work position and runs a WorkTask there.
/// </summary>
public class WorkObject : MonoBehaviour, IPointerClickHandler
{
    [Header("Work Object Properties:")]
    public Vector3 WorkPosition;
    public float WorkDuration = 0.5f;
    public AudioClip OnClickSound;

    public float OnClickPunchScale = 0.2f;
    public string WorkTutorialTag;

    [HideInInspector]
    public bool HandelOwnInput = true;

    [HideInInspector]
    public bool LocalWorkPosition = true;

    private Vector3 m_OriginalScale;
    private AudioSource m_AudioSource;
    private Tweener m_ClickTween;

    // Awake is called when the script instance is being loaded, before Start methods are called.
    public virtual void Awake()
    {
        m_OriginalScale = transform.localScale;
        m_AudioSource = GetComponent<AudioSource>();
    }

    // This will be called by the EventSystem when working on InputRecognition (when not attached to a UI Button Component).

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (HandelOwnInput && Level.Current.IsInGameplay())
        {
            QueueWork();
        }
    }

    public void OnClickEffect()
    {
        // Restarts the running punch instead of stacking a second one, which would leave the scale
        // drifting.
        if (m_ClickTween == null || !m_ClickTween.IsActive())
        {
            m_ClickTween = transform.DOPunchScale(new Vector3(OnClickPunchScale, OnClickPunchScale, OnClickPunchScale), 0.4f, 10, 1f);
        }
        else
        {
            m_ClickTween.Restart();
        }

        if (OnClickSound)
        {
            GetAudioSource().PlayOneShot(OnClickSound);
        }
    }

    public AudioSource GetAudioSource(bool onlyOwnSource = false)
    {
        // Falls back to the level's main source unless onlyOwnSource is set, in which case it may
        // return null.
        if (m_AudioSource)
        {
            return m_AudioSource;
        }
        else
        {
            if (!onlyOwnSource)
            {
                return Level.Current.GetMainAudioSource();
            }
        }
        return null;
    }

    // This will be called when used with UI Button Component.
    public virtual void QueueWork()
    {
        // The one-argument call is needed; with no argument C# would pick this parameterless
        // overload again and recurse.
        QueueWork(true);
        if (HandelOwnInput)
        {
            OnClickEffect();
        }
    }

    // This will be called whe QueueWork is called.
    public virtual void QueueWork(bool queue = true)
    {
        if (HasWorkFor(GetWorkCharacter()))
        {
            // The walk is queued or replaces current tasks depending on queue; the work task runs
            // as its child after arrival.
            GetWorkCharacter().AddTask(new WalkToTask(GetWorkCharacter().gameObject, GetWorkPosition()), queue).AddChild(new WorkTask(this, GetWorkCharacter()));
            OnWorkQueued();
        }
    }

    public virtual Character GetWorkCharacter()
    {
        return Hero.Current;
    }

    public virtual bool HasWorkFor(Character character)
    {
        return Level.Current.IsInGameplay();
    }

    public virtual Vector3 GetWorkPosition()
    {
        // WorkPosition is an offset from this object by default, or a world point when
        // LocalWorkPosition is false.
        return LocalWorkPosition ? transform.TransformPoint(WorkPosition) : WorkPosition;
    }

    // This will be called when the Work starts.
    public virtual bool OnWorkStart(WorkTask task)
    {
        // A null tag also passes this check and is handed to ShowTutorial.
        if (WorkTutorialTag != string.Empty)
        {
            Game.Current.ShowTutorial(WorkTutorialTag);
        }

        // Returns false here; overrides decide what the return value means to the WorkTask.
        return false;
    }

    // This will be called when the QueueWork is called.
    public virtual void OnWorkQueued()
    {
    }

    // This will be called every frame while the Work is active. Return true, when we're DONE. (WorkHasFinished)
    // Without an override the work lasts WorkDuration: the task's timer ends it, or 0 ends it at once.
    public virtual bool OnWorkUpdate(WorkTask task)
    {
        task.WorkDuration = WorkDuration;
        return WorkDuration <= 0;
    }

    public virtual void OnWorkFinish(WorkTask task)
    {
    }

    public virtual void OnNotifyClick(WorkObject notifier)
    {
    }

    public virtual void OnNotifyWorkStart(WorkObject notifier)
    {
    }

    public virtual void OnNotifyWorkFinish(WorkObject notifier)
    {
    }

    // This will be called, when the object gets selected in the Editor.

    public virtual void OnDrawGizmosSelected()
    {
        // A zero work position means unset, so no icon is drawn.
        if (WorkPosition != new Vector3(0, 0, 0))
        {
            Gizmos.DrawIcon(LocalWorkPosition ? transform.TransformPoint(WorkPosition) : WorkPosition, "WorkPosIcon");
        }
    }
}
