/*
 * Builds multi-step products from a sequence of button clicks. Each click is handled twice. It is
 * matched at once against m_ProductQueue to show or update a tray entry, and later, in its own
 * work step, against m_CompoundQueue to drive the balloon and commit the finished product.
 * QueueToCompoundProduct matches a sequence to a recipe by exact length and order, and a mismatch
 * restarts the sequence. m_ClickQueue holds clicks in order until work handles them: OnWorkStart
 * reads its head and OnWorkFinish removes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("PellaNo/Products/Compound Group")]
public class CompoundGroup : ProductOutput
{
    public ComponentButton[] ComponentButtons;
    public CompoundProduct[] PossibleProducts;

    public Vector3 BalloonOffset = new Vector3();
    
    TrayProduct m_CurrentClickTrayProduct;
    CompoundBalloon m_Balloon;
    List<ComponentButton> m_ProductQueue = new List<ComponentButton>();
    List<ComponentButton> m_ClickQueue = new List<ComponentButton>();

    List<ComponentButton> m_CompoundQueue = new List<ComponentButton>();

    void Start()
    {
        m_Balloon = Level.Current.CreateNewCompoundBalloon();
        m_Balloon.SetTarget(transform, BalloonOffset);
        m_Balloon.gameObject.SetActive(false);

        foreach (ComponentButton button in ComponentButtons)
        {
            // Assignment replaces any OnClick already set on the button, so each button reports
            // only to this group.
            button.OnClick = OnComponentClick;
        }

        HandelOwnInput = false;
    }

    public void OnComponentClick(ComponentButton component)
    {
        // The click is queued for work before the recipe check, so a click that breaks the
        // sequence still gets its own work step.
        m_ClickQueue.Add(component);
        QueueWork();
        m_ProductQueue.Add(component);

        // Example: recipes [A] (not final) and [A,B] (final). Clicking A adds a tray entry with
        // A's icon. Clicking B updates that entry's icon, assigns the product and starts a fresh
        // sequence.
        var compound = QueueToCompoundProduct(m_ProductQueue);

        if (compound != null)
        {
            if (m_CurrentClickTrayProduct == null)
            {
                m_CurrentClickTrayProduct = Tray.Main.AddProductToQueue(compound.ProductIcon);
            }
            else
            {
                m_CurrentClickTrayProduct.UpdateIcon(compound.ProductIcon);
            }

            if (compound.IsFinalProduct)
            {
                m_ProductQueue.Clear();
                m_CurrentClickTrayProduct.Product = compound.Product;
                m_CurrentClickTrayProduct = null;
            }
        }
        else
        {
            // No recipe matches this prefix, so any partly built tray entry is cancelled and the
            // sequence restarts empty. The click that broke it is not kept as a new start.
            if (m_CurrentClickTrayProduct != null)
            {
                Tray.Main.CancelTrayProduct(m_CurrentClickTrayProduct);
            }

            m_ProductQueue.Clear();
            m_CurrentClickTrayProduct = null;
        }

    }

    public override bool OnWorkStart(WorkTask task)
    {
        // The base return value is ignored here. When a click is pending, the task gets
        // WorkDuration and false is returned; with none pending, true is returned.
        base.OnWorkStart(task);

        if (m_ClickQueue.Count > 0)
        {
            m_CompoundQueue.Add(m_ClickQueue[0]);

            var compound = QueueToCompoundProduct(m_CompoundQueue);

            if (compound != null)
            {
                // The first component of a sequence opens the balloon with the partial icon. Later
                // components animate the added component into the updated compound over
                // WorkDuration.
                if (m_CompoundQueue.Count == 1)
                {
                    m_Balloon.Open();
                    m_Balloon.SetLeftIcon(compound.ProductIcon);
                }
                else
                {
                    m_Balloon.AnimateNewCompound(m_ClickQueue[0].ComponentIcon, compound.ProductIcon, WorkDuration);
                }
            }

            task.WorkDuration = WorkDuration;
            return false;
        }

        return true;
    }

    public override void OnWorkFinish(WorkTask task)
    {
        if (m_ClickQueue.Count > 0)
        {
            // m_CompoundQueue is unchanged since OnWorkStart, so this is the same match. A
            // non-final match keeps the sequence and balloon for the next step.
            var compound = QueueToCompoundProduct(m_CompoundQueue);
            if (compound != null)
            {
                if (compound.IsFinalProduct)
                {
                    // The pickup sound plays only if the tray accepted the commit, but the
                    // sequence resets either way.
                    if(Tray.Main.CommitProductWithThrow(compound.Product, this))
                    { 
                        if (compound.Product.PickupSound)
                        {
                            GetAudioSource(false).PlayOneShot(compound.Product.PickupSound);
                        }
                    }

                    m_CompoundQueue.Clear();
                    m_Balloon.Close();
                }
            }
            else
            {
                m_CompoundQueue.Clear();
                m_Balloon.Close();
            }

            // The head is removed only now, after both work phases have read it.
            m_ClickQueue.RemoveAt(0);
        }
    }

    CompoundProduct QueueToCompoundProduct(List<ComponentButton> queue)
    {
        foreach (CompoundProduct compound in PossibleProducts)
        {
            if(compound.ComponentButtons.Count != queue.Count)
            {
                continue;
            }

            // Compares by index; the length check above keeps queue[i] in range. If two recipes
            // are identical, the first in array order wins.
            var foundOne = !compound.ComponentButtons.Where((t, i) => t != queue[i]).Any();
            if (foundOne)
            {
                return compound;
            }
        }

        return null;
    }

    /// <summary>
    /// Only final recipes are reported as outputs; intermediate steps are not.
    /// </summary>
    public override List<Product> GetOutputProducts()
    {
        var list = new List<Product>();

        foreach (CompoundProduct product in PossibleProducts)
        {
            if (product.IsFinalProduct)
            {
                list.Add(product.Product);
            }
        }

        return list;
    }
}

[System.Serializable]
public class CompoundProduct
{
    [HideInInspector]
    public string Name = "";

    public Sprite ProductIcon;
    /// <summary>
    /// The list is ordered, so the same buttons clicked in another order do not match.
    /// </summary>
    public List<ComponentButton> ComponentButtons;
    public bool IsFinalProduct;
    public Product Product;
}
