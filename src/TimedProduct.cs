/*
 * A product gated by a clock timer that is spawned on the in-game canvas and follows this object.
 * The first finished work starts the timer; the next tap pauses it, and finishing collects the
 * product only if the timer is in its available phase. Either way the timer is then disabled, so
 * the cycle starts over.
 */
using UnityEngine;

[AddComponentMenu("PellaNo/Products/Timed Product")]
public class TimedProduct : SingleClickProduct
{
    public GameObject TimerPrefab;
    public Vector3 TimerOffset;
    public Sprite EmptySprite;
    public Sprite[] PrepareSprites;
    public Sprite AvailableSprite;
    public Sprite FailedSprite;
    public float PreTime;
    public float AvailableTime;
    public float PastTime;

    private ClockTimer m_ClockTimer;

    public override void Start()
    {
        base.Start();

        GameObject timer = GameObject.Instantiate(TimerPrefab, Level.Current.InGameUiCanvas.transform);
        m_ClockTimer = timer.GetComponent<ClockTimer>();
        m_ClockTimer.PreTime = PreTime;
        m_ClockTimer.AvailableTime = AvailableTime;
        m_ClockTimer.PastTime = PastTime;
        m_ClockTimer.Disable();
        m_ClockTimer.SetTarget(transform, TimerOffset);
    }

    public override void QueueWork(bool queue = true)
    {
        // Replaces the base queuing entirely: the character walks over and works, and the tray
        // queue gets the product only when the running timer is available.
        if(HasWorkFor(GetWorkCharacter()))
        {
            if(m_ClockTimer.GetEnabled())
            {
                if(m_ClockTimer.IsAvailable())
                {
                    Tray.Main.AddProductToQueue(OutputProduct);
                    
                }
                
                // The timer stays paused while the worker walks over.
                m_ClockTimer.SetPaused(true);
            }
            
            GetWorkCharacter().AddTask(new WalkToTask(GetWorkCharacter().gameObject, GetWorkPosition()), queue).AddChild(new WorkTask(this, GetWorkCharacter()));
        }
    }
    
    public override void OnWorkFinish(WorkTask task)
    {
        // First completion: starts the timer and gives no product.
        if(!m_ClockTimer.GetEnabled())
        {
            m_ClockTimer.Enable();
        }
        else
        {
            if(m_ClockTimer.IsAvailable())
            {
                // In the available window the base finish commits the product; otherwise only the
                // working animation is stopped.
                base.OnWorkFinish(task);
            }
            else
            {
                GetWorkCharacter().Animator.SetBool("Working", false);
            }
            // Disabled after every collection attempt, so the next work restarts the timer.
            m_ClockTimer.Disable();
        }
    }
}
