/// <summary>
/// Plain data holder for one shop entry. The constructor only sets IsActive, so new items start
/// active while every other property keeps its default.
/// </summary>
public class ShopItemModel
{
    public ShopItemModel()
    {
        IsActive = true;
    }
    public string Id { get; set; }
    public string Title { get; set; }
    public string DescriptionLocalKey { get; set; }
    public int Count { get; set; }
    public decimal InnerPrice { get; set; }
    public string OuterPrice { get; set; }
    public bool IsActive { get; set; }
    public string Url { get; set; }
    public ShopItemType ItemType { get; set; }
    public ShopPriceType PriceType { get; set; }
    public ItemIcon ItemIcon { get; set; }
    public ShopItemCategory ItemCategory { get; set; }
}
