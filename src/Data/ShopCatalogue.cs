/*
 * Holds the store's goods as a list built once, when the class is first used. Item fills the
 * fields every entry shares and derives the description key from the category. Real wraps Item for
 * gem packs sold for real money: it fixes the type, price type, category and icon, then adds the
 * outer price text and a product page address built from the id. Entries priced by ads carry an
 * InnerPrice of 0.
 */
using System.Collections.Generic;

namespace Data
{
    /// <summary>
    /// The store's goods. Count is gems, lives, hints or seconds of additional time; for the
    /// double time and unlimited lives items it is the period in hours. InnerPrice is in gems.
    /// </summary>
    public static class ShopCatalogue
    {
        /// <summary>
        /// Real replaces the {0} placeholder with the item's id.
        /// </summary>
        private const string ProductUrl = "https://www.example.com/products/{0}.html";

        /// <summary>
        /// The field cannot be reassigned, but the list behind it can still be changed through
        /// IList. The ids in the shown entries are all distinct.
        /// </summary>
        public static readonly IList<ShopItemModel> Items = new List<ShopItemModel>
        {
            Item("gems_5_ad", "5 Gems", 5, ShopItemType.ShopGem, ShopPriceType.Ads, 0, ShopItemCategory.Gems, ItemIcon.GemIcon),
            Real("gems_50", "50 Gems", 50, "$0.99"),
            Real("gems_300", "300 Gems", 300, "$4.99"),
            Item("life_1", "1 Life", 1, ShopItemType.ShopLife, ShopPriceType.GameCurrency, 5, ShopItemCategory.Lives, ItemIcon.LifeIcon),
            Item("life_5", "5 Lives", 5, ShopItemType.ShopLife, ShopPriceType.GameCurrency, 20, ShopItemCategory.Lives, ItemIcon.LifeIcon),
            Item("life_1_ad", "1 Life", 1, ShopItemType.ShopLife, ShopPriceType.Ads, 0, ShopItemCategory.Lives, ItemIcon.LifeIcon),
            Item("life_extra_3", "3 Extra Lives", 3, ShopItemType.ShopLifeLimit, ShopPriceType.GameCurrency, 15, ShopItemCategory.Lives, ItemIcon.LifeIcon),
            Item("life_unlimited_1h", "Unlimited Lives 1 h", 1, ShopItemType.ShopLifeUnlime, ShopPriceType.GameCurrency, 30, ShopItemCategory.Lives, ItemIcon.LifeIcon),
            Item("life_unlimited_24h", "Unlimited Lives 24 h", 24, ShopItemType.ShopLifeUnlime, ShopPriceType.GameCurrency, 150, ShopItemCategory.Lives, ItemIcon.LifeIcon),
            Item("time_30", "+30 Seconds", 30, ShopItemType.ShopTime, ShopPriceType.GameCurrency, 10, ShopItemCategory.Time, ItemIcon.TimeIcon),
            Item("time_60", "+60 Seconds", 60, ShopItemType.ShopTime, ShopPriceType.GameCurrency, 18, ShopItemCategory.Time, ItemIcon.TimeIcon),
            Item("time_double_1h", "Double Time 1 h", 1, ShopItemType.ShopTimeUnlime, ShopPriceType.GameCurrency, 25, ShopItemCategory.Time, ItemIcon.TimeIcon),
            Item("hints_1", "1 Hint", 1, ShopItemType.ShopHints, ShopPriceType.GameCurrency, 5, ShopItemCategory.Hints, ItemIcon.TipsIcon),
            Item("hints_5", "5 Hints", 5, ShopItemType.ShopHints, ShopPriceType.GameCurrency, 20, ShopItemCategory.Hints, ItemIcon.TipsIcon),
            Item("hints_1_ad", "1 Hint", 1, ShopItemType.ShopHints, ShopPriceType.Ads, 0, ShopItemCategory.Hints, ItemIcon.TipsIcon),
        };

        /// <summary>
        /// The description key joins "Shop" with the category's enum name, so
        /// ShopItemCategory.Lives gives "ShopLives". Entries in the same category therefore share a
        /// description.
        /// </summary>
        private static ShopItemModel Item(string id, string title, int count, ShopItemType type, ShopPriceType priceType, decimal gems, ShopItemCategory category, ItemIcon icon)
        {
            return new ShopItemModel
            {
                Id = id,
                Title = title,
                DescriptionLocalKey = "Shop" + category,
                Count = count,
                InnerPrice = gems,
                ItemType = type,
                PriceType = priceType,
                ItemCategory = category,
                ItemIcon = icon
            };
        }

        private static ShopItemModel Real(string id, string title, int count, string price)
        {
            // Real-currency items are always gems with InnerPrice 0. For example, "gems_50" gets
            // Count 50, OuterPrice "$0.99", and a Url built from "gems_50".
            var item = Item(id, title, count, ShopItemType.ShopGem, ShopPriceType.RealCurrency, 0, ShopItemCategory.Gems, ItemIcon.GemIcon);
            item.OuterPrice = price;
            item.Url = string.Format(ProductUrl, id);
            return item;
        }
    }
}
