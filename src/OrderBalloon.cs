/*
 * An order balloon that lists products as icons in a grid at most MaxProductWidth columns wide.
 * Each add or remove updates a list pairing products with icons created inside the balloon image.
 * Resize then sizes the image to the grid and positions the icons by list index, filling rows from
 * the bottom up. AddProducts adds a batch and resizes only once at the end.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Pairs a product with the icon created for it, so that removing the product can destroy the
/// matching icon.
/// </summary>
public class OrderBalloonItem
{
    public Product Product;
    public GameObject Icon;

    public OrderBalloonItem(Product product, GameObject icon)
    {
        Product = product;
        Icon = icon;
    }
}

public class OrderBalloon : Balloon
{
	public float ProductSpacing = 50.0f;
	public float Padding = 10.0f;
	public float BottomOffset = 60.0f;
    public int MaxProductWidth = 3;
	
	private List<OrderBalloonItem> m_Items = new List<OrderBalloonItem>();

	public void AddProducts(List<Product> products)
	{
        foreach (Product product in products)
        {
            AddProduct(product, false);
        }

        Resize();
	}

	public void AddProduct(Product product, bool resizeBalloon)
	{
        // The list order is the order PositionIcons uses for layout.
        m_Items.Add(new OrderBalloonItem(product, CreateIcon(product.Icon)));

        if(resizeBalloon)
        {
		    Resize();
        }
	}

	public void RemoveProduct(Product product)
	{
        // Only the first item with this product is removed. Breaking right after Remove also stops
        // enumerating the list that was just modified.
        foreach (OrderBalloonItem item in m_Items)
        {
            if(item.Product == product)
            {
                Destroy(item.Icon.gameObject);
                m_Items.Remove(item);
                break;
            }
        }

        Resize();
	}

	/// <summary>
	/// With 5 items, MaxProductWidth 3, spacing 50 and padding 10, the grid is 3 by 2, so the image
	/// becomes 160 by 110.
	/// </summary>
	private void Resize()
    {
        Vector2 gridSize = GetPreferedGridSize();
        Vector2 grid = new Vector2();
        grid.x = gridSize.x * ProductSpacing + Padding;
        grid.y = gridSize.y * ProductSpacing + Padding;

        SetSize(grid.x, grid.y);
        PositionIcons(gridSize);
	}

    private void PositionIcons(Vector2 gridSize)
    {
        // Centres the columns horizontally: with 3 columns and spacing 50, the columns sit at x =
        // -50, 0 and 50. Rows start at BottomOffset.
        Vector3 start = new Vector3( -(gridSize.x - 1) * ProductSpacing / 2.0f, BottomOffset, 0.0f);

        for (int col = 0; col < gridSize.x; col++)
        {
            for (int row = 0; row < gridSize.y; row++)
            {
                // Indices run across a row first, so with a width of 3, row 1 column 2 holds item
                // 5.
                int index = col + row * MaxProductWidth;

                if (index >= m_Items.Count)
                {
                    // This leaves only the row loop for the current column, so a short top row
                    // simply leaves its right-hand cells empty.
                    break;
                }

                m_Items[index].Icon.transform.localPosition = start + new Vector3(col * ProductSpacing, row * ProductSpacing, 0.0f);
            }
        }
    }

    private Vector2 GetPreferedGridSize()
    {
        Vector2 gridSize = new Vector2(MaxProductWidth, 1);

        // Fewer items than the maximum width shrinks the grid to that many columns; with no items
        // the grid is 0 by 0.
        if (MaxProductWidth > m_Items.Count)
        {
            gridSize.x = m_Items.Count;
        }

        gridSize.y = Mathf.CeilToInt((float)m_Items.Count / (float)MaxProductWidth);
        return gridSize;
    }

	private GameObject CreateIcon(Sprite image)
    {
        // The icon is named after this balloon's object, not after the product.
        GameObject icon = new GameObject("BalloonIcon_" + name);
        RectTransform rectTransform = icon.AddComponent<RectTransform>();
        rectTransform.SetParent(BalloonImage.transform);
        rectTransform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        // Icons are anchored at the bottom centre of the balloon image and scaled to 80%.
        rectTransform.anchorMin = new Vector2(0.5f, 0.0f);
        rectTransform.anchorMax = new Vector2(0.5f, 0.0f);
        Image productImage = icon.AddComponent<Image>();
        productImage.sprite = image;
        return icon;
	}
}
