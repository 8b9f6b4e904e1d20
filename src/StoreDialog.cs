/*
 * Shows the shop on a chosen category tab: it highlights the tab, fills up to six item containers
 * from the shop service, and refreshes the gem count every frame.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;

public class StoreDialog : BaseDialog {
    [SerializeField]
    private Text _gemsCounts;
    [SerializeField]
    private StoreContainer[] _containers;
    [SerializeField]
    private ImageHighlightScript[] _tabs;

    private IGameInfoServices _gameInfoServices;
    private IShopService _shopService;
    

    private void Awake()
    {
        _gameInfoServices = ServiceLocator.Get<IGameInfoServices>();
        _shopService = ServiceLocator.Get<IShopService>();
    }

    public void SetCategory(int category)
    {
        // The category doubles as the tab index, so it must be within the _tabs range.
        HighlightTab(category);
        UpdateItems(category);
    }

    private void UpdateItems(int category)
    {        
        var shopItemModels = _shopService.GetItems((ShopItemCategory)category);

        // Every container is hidden first, so slots left over from a previous, longer category do
        // not stay visible.
        HideContainers();

        // Stops at whichever is smaller, the item count or 6. With 4 items, containers 0 to 3 are
        // filled.
        for (int i = 0; i < shopItemModels.Count() && i < 6; i++)
        {
            _containers[i].FillIn(shopItemModels[i]);
        }
    }

    private void HideContainers()
    {
        foreach (var container in _containers)
        {
            container.gameObject.SetActive(false);
        }
    }

    private void HighlightTab(int category) 
    {
        // Clears every tab before lighting one, so only one stays highlighted.
        foreach (var tab in _tabs)
        {
            tab.SetHighlight(false);
        }

        _tabs[category].SetHighlight(true); 
    }

    private void Update()
    {
        UpdateStatusBar();
    }

    private void UpdateStatusBar()
    {
        _gemsCounts.text = _gameInfoServices.Gems.ToString();
    }
}
