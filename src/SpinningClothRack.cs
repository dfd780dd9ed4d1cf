/*
 * A rack whose top spins with horizontal drags and whose product buttons work in one of two modes.
 * With ZoomInToSpin, the first button click enters the minigame, and later clicks inside it queue,
 * commit and consume stock at once. Without it, each click adds a tray entry and a timed work
 * task. OnWorkFinish then commits the oldest clicked product, or cancels its tray entry when out
 * of stock, and leaves the minigame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class SpinningClothRack : MinigameStation, IDragHandler
{
    public GameObject Top;
    public List<ComponentProduct> Products;
    public float SpinSpeed = 1;
    public bool ZoomInToSpin = false;

    public override void Start()
    {
        base.Start();

        // Keeps the collider active during the minigame so drags and clicks still arrive;
        // base.Start does not read this flag.
        DisableCollider = false;

        foreach (ComponentProduct componentButton in Products)
        {
            // Uses += so other OnClick listeners on the same button are kept.
            componentButton.ComponmentButton.OnClick += OnComponentClick;
        }
    }

    List<ComponentButton> m_ClickQueue = new List<ComponentButton>();

    void OnComponentClick(ComponentButton button)
    {
        if (ZoomInToSpin)
        {
            // Outside the minigame the click only starts it; the clicked product is not produced.
            if (!InMinigame)
            {
                QueueWork();
            }
            else
            {
                if (WorkTutorialTag != "")
                {
                    Game.Current.ShowTutorial(WorkTutorialTag);
                }

                foreach (ComponentProduct componentProduct in Products)
                {
                    // Out-of-stock buttons are ignored here and get no tray entry.
                    if (componentProduct.ComponmentButton == button && componentProduct.ComponmentButton.IsValid())
                    {
                        Tray.Main.AddProductToQueue(componentProduct.OutputProduct);
                        if (Tray.Main.CommitProductWithThrow(componentProduct.OutputProduct, this))
                        {
                            componentProduct.ComponmentButton.ConsumeStock(1);
                        }
                    }
                }

                // Without an exit button, one pick ends the minigame.
                if (!ExitButton && ZoomInToSpin)
                {
                    Exit();
                }
            }
        }
        else
        {

            foreach (ComponentProduct componentProduct in Products)
            {
                if (componentProduct.ComponmentButton == button)
                {
                    Tray.Main.AddProductToQueue(componentProduct.OutputProduct);
                }
            }

            // Buttons are kept in click order so each work finish handles the oldest one. The tray
            // entry was added above regardless of stock and is cancelled later if stock is empty.
            m_ClickQueue.Add(button);
            QueueWork();
        }
    }

    public override List<Product> GetOutputProducts()
    {
        var list = new List<Product>();

        foreach (ComponentProduct componentProduct in Products)
        {
            list.Add(componentProduct.OutputProduct);
        }

        return list;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (InMinigame || !ZoomInToSpin)
        {
            // Rotation scales with the fraction of screen width dragged; on a 1000-pixel screen, a
            // 500-pixel drag turns 0.5 * SpinSpeed degrees.
            var eulerRotation = 1f / Screen.width * eventData.delta.x;
            Top.transform.Rotate(Vector3.up, eulerRotation * SpinSpeed);
        }
    }

    public override bool OnWorkStart(WorkTask task)
    {
        // The base call enters the minigame. False is returned in both modes, and a duration is
        // set only in timed mode.
        base.OnWorkStart(task);
        if (!ZoomInToSpin)
        {
            task.WorkDuration = WorkDuration;
        }
        return false;
    }

    public override void OnWorkFinish(WorkTask task)
    {
        if (!ZoomInToSpin)
        {
            if (m_ClickQueue.Count > 0)
            {
                foreach (ComponentProduct componentProduct in Products)
                {
                    if (componentProduct.ComponmentButton == m_ClickQueue[0])
                    {
                        if (componentProduct.ComponmentButton.IsValid())
                        {
                            if (Tray.Main.CommitProductWithThrow(componentProduct.OutputProduct, this))
                            {
                                componentProduct.ComponmentButton.ConsumeStock(1);
                            }
                        }
                        else
                        {
                            Tray.Main.CancelTrayProduct(componentProduct.OutputProduct, TrayProductState.Queued);
                        }
                    }
                }

                m_ClickQueue.RemoveAt(0);
            }

            // Timed mode leaves the minigame after every work step, even when no click was queued.
            Exit();
        }
    }
}
