/*
 * Shows a stock count on an object-following UI element; a stock of zero swaps the number for
 * EmptyImage when one is assigned, otherwise it simply shows 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class StockIndicator : UIObjectTarget {

    public RectTransform Container;
    public Text TextNumber;
    public Image EmptyImage;

    public void SetStock(int stock)
    {
        if((stock == 0) && EmptyImage)
        {
            EmptyImage.gameObject.SetActive(true);
            TextNumber.gameObject.SetActive(false);
        }
        else
        {
            if(EmptyImage)
            {
                EmptyImage.gameObject.SetActive(false);
            }
            TextNumber.gameObject.SetActive(true);
            TextNumber.text = stock.ToString();
        }
    }
}
