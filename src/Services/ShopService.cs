/*
 * Buy checks the item's preconditions, takes the price according to the price type and calls Give,
 * at once for gems or later from the payment or ad callback. Give maps the item type onto the
 * game-info or life service, then raises onItemChanged with the item's category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;

namespace Services
{
    /// <summary>
    /// Sells the catalogue's items for gems, through Facebook Canvas Pay or for a rewarded ad, and
    /// gives the goods through the other services.
    /// </summary>
    public class ShopService : IShopService
    {
        private readonly IGameInfoServices _gameInfo;
        private readonly ILifeService _lifeService;
        private readonly IAdsService _adsService;

        public ShopService()
        {
            _gameInfo = ServiceLocator.Get<IGameInfoServices>();
            _lifeService = ServiceLocator.Get<ILifeService>();
            _adsService = ServiceLocator.Get<IAdsService>();
        }

        public Action<ShopItemCategory> onItemChanged { get; set; }

        public IList<ShopItemModel> Items
        {
            get { return ShopCatalogue.Items; }
        }

        public IList<ShopItemModel> GetItems(ShopItemCategory itemType)
        {
            // A new list of the active items of one category; inactive ones remain in Items.
            return Items.Where(i => i.ItemCategory == itemType && i.IsActive).ToList();
        }

        /// <summary>
        /// Lives are not sold while energy is full (a dialog says so). Without enough gems, an
        /// unpaid payment or an unfinished ad nothing is given.
        /// </summary>
        public void Buy(ShopItemModel item)
        {
            if (item.ItemType == ShopItemType.ShopLife && _lifeService.IsFullEnergyWithShowDialog())
                return;

            switch (item.PriceType)
            {
                case ShopPriceType.GameCurrency:
                    if (_gameInfo.Gems < item.InnerPrice)
                        return;
                    // Example: with 50 gems and a price of 20, 30 remain, and a gem pack then adds
                    // its count on top.
                    _gameInfo.Gems -= (int)item.InnerPrice;
                    Give(item);
                    break;
                case ShopPriceType.RealCurrency:
                    // Nothing is taken here; the goods come only from the payment's completion
                    // callback.
                    FBManager.CanvasPay(item.Url, () => Give(item));
                    break;
                case ShopPriceType.Ads:
                    _adsService.OnRewardedCompleted = () => Give(item);
                    _adsService.ShowRewarded();
                    break;
            }
        }

        private void Give(ShopItemModel item)
        {
            switch (item.ItemType)
            {
                case ShopItemType.ShopGem:
                    _gameInfo.Gems += item.Count;
                    break;
                case ShopItemType.ShopHints:
                    _gameInfo.Hints += item.Count;
                    break;
                case ShopItemType.ShopTime:
                    _gameInfo.AdditionalTime += item.Count;
                    break;
                case ShopItemType.ShopTimeUnlime:
                    // Count is hours: a count of 3 adds 3 hours after whatever double time is
                    // left.
                    _gameInfo.AddDoubleTime(TimeSpan.FromHours(item.Count));
                    break;
                case ShopItemType.ShopLife:
                    // AddEnergy stops at the max energy, while ShopLifeLimit below uses
                    // AddExtraEnergy, which has no cap.
                    _lifeService.AddEnergy(item.Count);
                    break;
                case ShopItemType.ShopLifeLimit:
                    _lifeService.AddExtraEnergy(item.Count);
                    break;
                case ShopItemType.ShopLifeUnlime:
                    // Unlimited energy is likewise extended by Count hours past the end of any
                    // current period.
                    _lifeService.EnableUnlimitedEnergy(TimeSpan.FromHours(item.Count));
                    break;
            }
            // Raised after every Give, also for item types the switch does not handle.
            onItemChanged?.Invoke(item.ItemCategory);
        }
    }
}
