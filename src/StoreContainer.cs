using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item of the store with its buy button.
/// </summary>
public class StoreContainer : MonoBehaviour
{
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _description;
    [SerializeField]
    private Text _count;
    [SerializeField]
    private Text _price;
    /// <summary>
    /// One per ItemIcon value, in its order.
    /// </summary>
    [SerializeField]
    private GameObject[] _icons;

    private ShopItemModel _item;

    public void FillIn(ShopItemModel item)
    {
        _item = item;
        gameObject.SetActive(true);
        _title.text = item.Title;
        _description.text = LanguageManager.Instance.GetTextValue(item.DescriptionLocalKey);
        _count.text = item.Count.ToString();
        // Gems are shown as their number, real money as its price text, an ad as a watch label.
        if (item.PriceType == ShopPriceType.GameCurrency)
            _price.text = item.InnerPrice.ToString();
        else if (item.PriceType == ShopPriceType.RealCurrency)
            _price.text = item.OuterPrice;
        else
            _price.text = LanguageManager.Instance.GetTextValue("WatchAd");
        for (int i = 0; i < _icons.Length; i++)
            _icons[i].SetActive(i == (int)item.ItemIcon);
    }

    public void BuyPressed()
    {
        ServiceLocator.Get<IShopService>().Buy(_item);
    }
}
