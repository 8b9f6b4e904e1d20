using Services;
using UnityEngine;

/// <summary>
/// The first object of every scene: registers the services and dialog resources before any other
/// script asks for them, runs the scheduler and lives across scenes. A later copy removes itself.
/// </summary>
public class GameStart : MonoBehaviour
{
    private static GameStart _instance;

    private void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);

        // Settings first: StorageManager's static constructor asks for them. Each service takes
        // the ones registered before it.
        ServiceLocator.RegisterService<ISettingsService>(new SettingsService(), true);
        ServiceLocator.RegisterService<IGameInfoServices>(new GameInfoService(), true);
        ServiceLocator.RegisterService<ITipsService>(new TipsService(), true);
        ServiceLocator.RegisterService<IDialogService>(new DialogService(), true);
        ServiceLocator.RegisterService<ISceduleService>(new SceduleService(), true);
        ServiceLocator.RegisterService<ILifeService>(new LifeService(), true);
        ServiceLocator.RegisterService<IAdsService>(new AdsService(), true);
        ServiceLocator.RegisterService<IShopService>(new ShopService(), true);
        ServiceLocator.RegisterService<IPlatformService>(new PlatformService(), true);

        ResourceLocator.Register<MissionInfoDialog>("Dialogs/MissionInfoDialog");
        ResourceLocator.Register<MissionFailedDialog>("Dialogs/MissionFailedDialog");
        ResourceLocator.Register<MissionSucceedDialog>("Dialogs/MissionSucceedDialog");
        ResourceLocator.Register<OptionsDialog>("Dialogs/OptionsDialog");
        ResourceLocator.Register<StoreDialog>("Dialogs/StoreDialog");
        ResourceLocator.Register<CommonDialog>("Dialogs/CommonDialog");

        ServiceLocator.Get<ILifeService>().CheckNotifications();
        StartCoroutine(ServiceLocator.Get<ISceduleService>().CheckTriggers());
    }
}
