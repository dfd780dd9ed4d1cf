/*
 * A minigame station that yields one product once every gesture is completed. A click during
 * gameplay queues the product on the tray alongside the base class's work. When work starts with
 * stock available, all gestures start, and Update commits the product, consumes one stock and
 * exits once all report Completed. Without stock, the queued tray entry is cancelled instead.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

[AddComponentMenu("Pellano/Minigames/Gesture Product")]
[RequireComponent(typeof(ComponentButton))]
public class GestureProduct : MinigameStation
{
    public Gesture[] Gestures;
    public Product ProductOutput;
    ComponentButton m_ComponentButton;
    
    public override void Start()
    {
        base.Start();

        m_ComponentButton = GetComponent<ComponentButton>();

        foreach (Gesture gesture in Gestures)
        {
            // Overwrites each gesture's OnComplete; the handler is empty, so completion is
            // detected by polling in Update.
            gesture.OnComplete = OnGestureComplete;
        }
    }

    public void Update()
    {
        if(InMinigame)
        {
            var allComplete = true;
            foreach(Gesture gesture in Gestures)
            {
                // Returns at the first incomplete gesture, so the commit below runs only when all
                // are complete; with no gestures it runs on the first minigame frame.
                if(!gesture.Completed)
                {
                    allComplete = false;
                    return;
                }
            }

            if(allComplete)
            {
                if (Tray.Main.CommitProductWithThrow(ProductOutput, this))
                {
                    // Stock drops only when the tray took the product, but Exit runs either way.
                    m_ComponentButton.ConsumeStock(1);
                }
                Exit();
            }
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);

        if (!InMinigame && Level.Current.IsInGameplay())
        {
            Tray.Main.AddProductToQueue(ProductOutput);
        }
    }

    public override bool OnWorkStart(WorkTask task)
    {
        if (m_ComponentButton.IsValid())
        {
            StartGesture();
            return base.OnWorkStart(task);
        }
        else
        {
            // Cancels the tray entry queued on click and returns true without entering the
            // minigame.
            Tray.Main.CancelTrayProduct(ProductOutput, TrayProductState.Queued);
            return true;
        }
    }

    public void StartGesture()
    {
        foreach (Gesture gesture in Gestures)
        {
            gesture.StartGesture();
        }
    }

    void OnGestureComplete(Gesture gesture)
    {
    }

    public override void Exit()
    {
        base.Exit();
    }
    
    public override List<Product> GetOutputProducts()
    {
        var list = new List<Product>();
        list.Add(ProductOutput);
        return list;
    }

}
