/*
 * Produces one product per tap. Queuing adds the product to the tray queue, work start checks
 * stock and starts the working animation, and work finish commits the product to the tray,
 * consuming one stock on success.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("PellaNo/Products/Single Click Product")]
[RequireComponent (typeof (ComponentButton))]
public class SingleClickProduct : ProductOutput
{
	public Product OutputProduct;
	private float m_Timer;
	private ComponentButton m_Component;
	
	public virtual void Start()
	{
		m_Component = GetComponent<ComponentButton>();
	}
	
	public override void QueueWork(bool queue = true)
	{
		base.QueueWork(queue);

		// The product is queued on the tray only if the work character still has work here after
		// the base queuing.
		if(HasWorkFor(GetWorkCharacter()))
		{
			Tray.Main.AddProductToQueue(OutputProduct);
		}
	}


	public override bool OnWorkStart(WorkTask task)
	{
		if(m_Component.UseStock && !m_Component.HasStock())
		{
			// Out of stock: the queued tray product is cancelled and true is returned without the
			// base start.
			Tray.Main.CancelTrayProduct(OutputProduct, TrayProductState.Queued);
			
			return true;
		}

		task.WorkDuration = WorkDuration;
		GetWorkCharacter().Animator.SetBool("Working", true);
		if(OutputProduct.PickupSound)
		{
			GetAudioSource().PlayOneShot(OutputProduct.PickupSound);
		}
		
		return base.OnWorkStart(task);
	}
	
	public override void OnWorkFinish(WorkTask task)
	{
		GetWorkCharacter().Animator.SetBool("Working", false);
		
		// Stock is checked again at the finish, because it may have run out while the work was in
		// progress.
		if(m_Component.UseStock && !m_Component.HasStock())
		{
			return;
		}
		
		// Stock is used only when the tray accepts the product.
		if(Tray.Main.CommitProductWithThrow(OutputProduct, this))
        {
			if(m_Component.UseStock)
			{
				m_Component.ConsumeStock(1);
			}
        }
	}
	
	public override List<Product> GetOutputProducts()
	{
		List<Product> products = new List<Product>();
		products.Add(OutputProduct);
		
		return products;
	}
}
