/// <summary>
/// Pairs a clickable button with the product a click on it yields.
/// </summary>
[System.Serializable]
public class ComponentProduct
{
    public ComponentButton ComponmentButton;
    public Product OutputProduct;
}
