using UnityEngine;
using System.Collections.Generic;

// Base class for interaction that will give a customer a product
[AddComponentMenu("")]
public class ProductOutput : WorkObject
{
	/// <summary>
	/// Base outputs nothing; subclasses return what a customer can receive here.
	/// </summary>
	public virtual List<Product> GetOutputProducts()
	{
		return new List<Product>();
	}
}
