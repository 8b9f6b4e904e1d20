using System.Collections;
using System.Collections.Generic;
using System.Linq;
public interface IShopService : IService
{

    /// <summary>
    /// Receives the category whose items changed, the same category type that GetItems filters on.
    /// </summary>
    System.Action<ShopItemCategory> onItemChanged { get; set; }

    /// <summary>
    /// Buy a item from the shop
    /// </summary>
    /// <param name="item"></param>
    void Buy(ShopItemModel item);

    /// <summary>
    /// Return a list of all shop items
    /// </summary>
    IList<ShopItemModel> Items { get; }

    /// <summary>
    /// Return a list of items by type
    /// </summary>
    IList<ShopItemModel> GetItems(ShopItemCategory itemType);
}
