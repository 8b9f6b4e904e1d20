/*
 * Exercises the building blocks that the jobs rest on, either by starting the game through
 * TestGame or by building components on bare GameObjects after a fresh engine. Test groups cover
 * typed settings that must survive a restart, level progress and its storage, the SimpleJSON text
 * and binary forms, a store over caller-supplied storage, infinite scroll lists, the service and
 * resource locators, the JSON serialize factory, ad callbacks, and small scene components. Host,
 * PlayerPrefs and the locators are shared static state, so each test that touches them begins with
 * TestGame.Start or TestGame.Fresh. Private helper types supply the minimal currency, good,
 * storage and store that the store test needs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 20, 21 and 23 to 29: the parts the jobs rest on.
/// </summary>
public class PartsTests
{
    [Fact]
    public void SettingsKeepTypedValuesAcrossRuns()
    {
        TestGame.Start("MainScene");
        // SettingsManager takes int, string, bool, float and double values. After the restart the
        // test expects the bool to read back as 1 through the int overload, and the double to
        // leave no PlayerPrefs key.
        SettingsManager.Set("int", 7);
        SettingsManager.Set("text", "a b");
        SettingsManager.Set("flag", true);
        SettingsManager.Set("volume", 0.25f);
        SettingsManager.Set("double", 2.5d);
        // The settings service also takes a DateTime and a DTO. It has to be fetched again after
        // Restart, because Restart drops all registered services.
        var settings = TestGame.Service<ISettingsService>();
        var when = new DateTime(2030, 1, 2, 3, 4, 5);
        settings.Set("when", when);
        settings.Set("url", "http://host:1");
        settings.Set("dto", new ApplicationDataDto { key = "L1", version = 3 });

        // Restart keeps the player folder but rebuilds the engine and services, so only persisted
        // values survive.
        TestGame.Restart();
        Assert.Equal((7, "a b", true, 1, 0.25f), (SettingsManager.Get("int", 0), SettingsManager.Get("text", ""), SettingsManager.Get("flag", false), SettingsManager.Get("flag", 0), SettingsManager.Get("volume", 0f)));
        Assert.False(PlayerPrefs.HasKey("double"));
        // A key that was never set returns the default passed in, here 9.
        Assert.Equal(9, SettingsManager.Get("missing", 9));
        settings = TestGame.Service<ISettingsService>();
        // The version is compared as 3L, so the generic Assert.Equal needs that field to be a
        // long.
        Assert.Equal((when, "http://host:1", 3L), (settings.Get<DateTime>("when"), settings.Get<string>("url"), settings.Get<ApplicationDataDto>("dto").version));
        Assert.Equal(4, settings.Get("missing", 4));
    }

    [Fact]
    public void LevelsStartFreshCompleteByTheRulesAndClear()
    {
        TestGame.Start("MainScene");
        // A fresh profile loads 40 levels, with level 1 Current and level 2 Locked.
        var levels = new LevelsInfo();
        levels.Load();
        Assert.Equal(40, levels.Items.Count);
        Assert.Equal(new[] { LevelStateEnum.Current, LevelStateEnum.Locked }, levels.Items.Take(2).Select(l => l.State));
        bool last;
        // Level 1 is completed twice, the second time with fewer stars (1 against 3) and fewer
        // points (50 against 100). The reload below expects the better 3 stars and 100 points to
        // be kept, and the gems to total 6 after these calls.
        levels.SetLeveleCompleted(1, 3, 100, new List<string> { "b1", "b2" }, out last);
        levels.SetLeveleCompleted(2, 2, 70, new List<string>(), out last);
        levels.SetLeveleCompleted(1, 1, 50, new List<string> { "b2", "b3" }, out last);
        // last is false for level 1 and true only for level 40 further down, the final one of the
        // 40.
        Assert.False(last);
        Assert.Equal(6, TestGame.Service<IGameInfoServices>().Gems);

        // A new LevelsInfo that is loaded again proves the progress was written to storage and not
        // only held in memory.
        levels = new LevelsInfo();
        levels.Load();
        Assert.Equal((LevelStateEnum.Completed, 3, 100), (levels.Items[0].State, levels.Items[0].StarsCount, levels.Items[0].Scores));
        // Completing level 2 makes level 3 Current.
        Assert.Equal(new[] { LevelStateEnum.Completed, LevelStateEnum.Current }, levels.Items.Skip(1).Take(2).Select(l => l.State));
        levels.SetLeveleCompleted(40, 1, 1, new List<string>(), out last);
        Assert.True(last);

        // ClearAll removes the LevelsInfo PlayerPrefs key, so a reload sees level 1 as not
        // completed.
        StorageManager.ClearAll();
        Assert.False(PlayerPrefs.HasKey("LevelsInfo"));
        levels.Load();
        Assert.False(levels.IsLevelCompleted(1));
    }

    [Fact]
    public void SimpleJsonParsesReadsWritesAndSerializes()
    {
        // The name holds escaped quotes that the parser must turn into Ann "A".
        var node = JSON.Parse("{\"data\": [{\"score\": 120, \"user\": {\"id\": \"7\", \"name\": \"Ann \\\"A\\\"\"}}]}");
        var row = node["data"][0];
        Assert.Equal((1, 120, "Ann \"A\""), (node["data"].Count, row["score"].AsInt, row["user"]["name"].Value));
        // Missing keys and out-of-range indexes do not throw: a missing object reads as an empty
        // string, and element 3 of a one-element array reads as 0.
        Assert.Equal(("", 0), (row["none"]["id"].Value, node["data"][3]["score"].AsInt));
        // ToString quotes every value, so 120 becomes "120", and it puts spaces after commas and
        // inside array brackets. ToJSON(0) keeps the number bare.
        Assert.Equal("{\"data\":[ {\"score\":\"120\", \"user\":{\"id\":\"7\", \"name\":\"Ann \\\"A\\\"\"}} ]}", node.ToString());
        Assert.Contains("\"score\": 120", node.ToJSON(0));
        // Parsing the ToJSON text and printing it again gives the same ToString output, so both
        // forms carry the same data.
        Assert.Equal(node.ToString(), JSON.Parse(node.ToJSON(0)).ToString());

        var stream = new MemoryStream();
        // The binary form starts with a Class tag byte and the member count as Int32. Then each
        // key follows as a length-prefixed BinaryWriter string, with the value's tag and payload
        // after it. The number 120 is written as an IntValue tag plus an Int32.
        row.Serialize(new BinaryWriter(stream));
        var reader = new BinaryReader(new MemoryStream(stream.ToArray()));
        Assert.Equal(((byte)JSONBinaryTag.Class, 2, "score", (byte)JSONBinaryTag.IntValue, 120), (reader.ReadByte(), reader.ReadInt32(), reader.ReadString(), reader.ReadByte(), reader.ReadInt32()));
        // The nested user object repeats the layout: a Class tag, a count of 2, then its first key
        // id.
        Assert.Equal(("user", (byte)JSONBinaryTag.Class, 2, "id"), (reader.ReadString(), reader.ReadByte(), reader.ReadInt32(), reader.ReadString()));
    }

    /// <summary>
    /// Minimal currency whose float Amount the store can change.
    /// </summary>
    private class Gem : ICurrency
    {
        public string Id => "gem";
        public float Amount { get; set; }
    }

    /// <summary>
    /// Minimal good whose int Amount the store can change.
    /// </summary>
    private class Hint : IGood
    {
        public string Id => "hint";
        public int Amount { get; set; }
    }

    /// <summary>
    /// A caller's storage: amounts by id, loaded into new items.
    /// </summary>
    private class Storage : IStoreStorage
    {
        /// <summary>
        /// Both ids start at 0, so LoadItem can read them before any save.
        /// </summary>
        public readonly Dictionary<string, float> Saved = new Dictionary<string, float> { { "gem", 0f }, { "hint", 0f } };

        public void SaveItem(IStoreItem item)
        {
            // A currency saves its float amount and a good saves its int amount widened to float,
            // each under its id.
            Saved[item.Id] = item is ICurrency currency ? currency.Amount : ((IGood)item).Amount;
        }

        public T LoadItem<T>() where T : IStoreItem
        {
            // Chooses the item kind by whether T is a currency and builds a new item from the
            // saved amount. The hint amount is cast back to int.
            IStoreItem item = typeof(ICurrency).IsAssignableFrom(typeof(T)) ? new Gem { Amount = Saved["gem"] } : new Hint { Amount = (int)Saved["hint"] };
            return (T)item;
        }
    }

    /// <summary>
    /// Concrete store with a default StoreConfiguation. BuyCurrencyPack is empty because this test
    /// only buys virtual packs.
    /// </summary>
    private class Store : BaseStoreManager
    {
        public Store(IStoreStorage storage) : base(new StoreConfiguation(), storage)
        {
        }

        public override void BuyCurrencyPack(MarketPack<ICurrency> currencyPack, Action onSuccess, Action onFail)
        {
        }
    }

    [Fact]
    public void StoreBuysPacksForEnoughCurrencyAndClampsAtZero()
    {
        var storage = new Storage();
        var store = new Store(storage);
        // The 10 gems reach the Storage through SaveItem, where the asserts read them.
        store.GiveCurrency<ICurrency>(10f);
        // The asserts show that the pack's 3 is the number of goods and its 10 is the price in
        // currency.
        var pack = new VirtualPack<ICurrency, IGood>(3, 10f);
        int bought = 0, failed = 0;
        // The first buy spends all 10 gems and adds 3 hints. The second finds 0 gems, below the
        // price of 10, so it calls onFail and changes nothing.
        store.BuyGoodPack(pack, () => bought++, () => failed++);
        store.BuyGoodPack(pack, () => bought++, () => failed++);
        Assert.Equal((1, 1, 0f, 3f), (bought, failed, storage.Saved["gem"], storage.Saved["hint"]));

        // Taking 5 hints from 3 and 1 gem from 0 both stop at 0 rather than going negative.
        store.TakeGood<IGood>(5);
        store.TakeCurrency<ICurrency>(1f);
        Assert.Equal((0f, 0f), (storage.Saved["gem"], storage.Saved["hint"]));
    }

    /// <summary>
    /// Builds a scroll with a content child that holds the layout group (spacing 10) and three
    /// 90-unit items at 0, 1 and 2 steps. The item transforms are returned in creation order.
    /// </summary>
    private static RectTransform[] ScrollList<TScroll, TGroup>(Vector3 step, out TScroll scroll) where TScroll : InfiniteScroll where TGroup : HorizontalOrVerticalLayoutGroup
    {
        scroll = new GameObject("List").AddComponent<TScroll>();
        var content = new GameObject("Content");
        content.transform.SetParent(scroll.transform, false);
        content.AddComponent<TGroup>().spacing = 10f;
        scroll.content = content.AddComponent<RectTransform>();
        var items = new RectTransform[3];
        for (int i = 0; i < items.Length; i++)
        {
            var item = new GameObject("Item" + i);
            item.transform.SetParent(content.transform, false);
            var layout = item.AddComponent<LayoutElement>();
            layout.minWidth = layout.minHeight = 90f;
            items[i] = item.AddComponent<RectTransform>();
            items[i].localPosition = step * i;
        }
        return items;
    }

    [Fact]
    public void InfiniteScrollsWrapItemsAtBothEnds()
    {
        // The engine is reset because these components are built by hand without a scene.
        TestGame.Fresh();
        var row = ScrollList<InfiniteHorizontalScroll, HorizontalLayoutGroup>(new Vector3(100f, 0f, 0f), out var horizontal);
        // Scrolling left by 150 wraps item 0 from the start to the far end at 300. Items 1 and 2
        // keep 100 and 200, so only the wrapped item is moved.
        horizontal.Scroll(new Vector2(-150f, 0f));
        Assert.Equal(new[] { 300f, 100f, 200f }, row.Select(i => i.localPosition.x));
        // Scrolling right by 260 wraps the other way: item 0 returns to 0, and items 1 and 2 go
        // before it to -200 and -100.
        horizontal.Scroll(new Vector2(260f, 0f));
        Assert.Equal(new[] { 0f, -200f, -100f }, row.Select(i => i.localPosition.x));

        var column = ScrollList<InfiniteVerticalScroll, VerticalLayoutGroup>(new Vector3(0f, -100f, 0f), out var vertical);
        // The vertical list runs downward with a step of -100. Scrolling up by 150 wraps item 0 to
        // -300 and moves the content itself to 150.
        vertical.Scroll(new Vector2(0f, 150f));
        Assert.Equal(new[] { -300f, -100f, -200f }, column.Select(i => i.localPosition.y));
        Assert.Equal(150f, vertical.content.localPosition.y);
    }

    [Fact]
    public void LocatorsKeepTheFirstWhenSingleAndRefuseWhatTheyCannotGive()
    {
        TestGame.Start("MainScene");
        var first = TestGame.Service<ITipsService>();
        // With the second argument true, the existing instance is kept. Without it, the register
        // below replaces the service.
        ServiceLocator.RegisterService<ITipsService>(new Services.TipsService(), true);
        Assert.Same(first, TestGame.Service<ITipsService>());
        var other = new Services.TipsService();
        ServiceLocator.RegisterService<ITipsService>(other);
        Assert.Same(other, TestGame.Service<ITipsService>());
        // Registering or fetching under the concrete TipsService type, rather than the interface,
        // throws.
        Assert.Throws<Exception>(() => ServiceLocator.RegisterService(other));
        Assert.Throws<Exception>(() => ServiceLocator.Get<Services.TipsService>());
        var locator = new Locator();
        locator.Register("a");
        // UnRegister of a name that was never registered does not throw. Resolve, in contrast,
        // throws NotImplementedException.
        locator.UnRegister("b");
        Assert.Throws<NotImplementedException>(() => locator.Resolve<string>());

        // By default CommonDialog resolves to an instance. Pointing it at the options dialog path
        // makes GetInstance return null. After UnRegister, and for an unregistered path,
        // GetInstance throws.
        Assert.NotNull(ResourceLocator.GetInstance<CommonDialog>());
        ResourceLocator.Register<CommonDialog>("Dialogs/OptionsDialog");
        Assert.Null(ResourceLocator.GetInstance<CommonDialog>());
        ResourceLocator.UnRegister<CommonDialog>();
        Assert.Throws<NotImplementedException>(() => ResourceLocator.GetInstance<CommonDialog>());
        Assert.Throws<NotImplementedException>(() => ResourceLocator.GetInstance("Dialogs/None"));
    }

    [Fact]
    public void SerializeFactoryRoundTripsThroughJson()
    {
        // The value holds a newline and escaped quotes inside a JSON string, so the round trip
        // checks that both are escaped and restored.
        var level = new ApplicationDataDto { key = "L1", value = "{\"LevelTime\":60,\n\"GoalText\":\"a \\\"b\\\"\"}", version = 2, maxVersion = 5 };
        var text = SerializeFactory<JsonSerializer>.Serialize(new ApplicationDataCollectionDto { values = new List<ApplicationDataDto> { level } });
        var back = SerializeFactory<JsonSerializer>.Deserialize<ApplicationDataCollectionDto>(text).values.Single();
        Assert.Equal((level.key, level.value, level.version, level.maxVersion), (back.key, back.value, back.version, back.maxVersion));
    }

    [Fact]
    public void AdsCallBackAndShopRewardsOnlyAFinishedAd()
    {
        TestGame.Start("MainScene");
        var ads = TestGame.Service<IAdsService>();
        var shop = TestGame.Service<IShopService>();
        int rewarded = 0, closed = 0;
        try
        {
            // Each pass sets the shared test outcome, then reattaches both callbacks before
            // showing a rewarded ad and an interstitial and buying the ad-paid hint pack.
            foreach (var result in new[] { ShowResult.Skipped, ShowResult.Failed, ShowResult.Finished })
            {
                Advertisement.TestResult = result;
                ads.OnRewardedCompleted = () => rewarded++;
                ads.OnIntersentialClosed = () => closed++;
                ads.ShowRewarded();
                ads.ShowIntersential();
                shop.Buy(shop.Items.First(i => i.Id == "hints_1_ad"));
            }
        }
        finally
        {
            // TestResult is static, so Finished is restored even if a pass throws, and later tests
            // are not left with a skipped or failed outcome.
            Advertisement.TestResult = ShowResult.Finished;
        }
        // Only the Finished pass rewards, giving 1 rewarded callback and 1 hint. The interstitial
        // close callback runs for all 3 outcomes.
        Assert.Equal((1, 3, 1), (rewarded, closed, TestGame.Service<IGameInfoServices>().Hints));
    }

    /// <summary>
    /// Sits on the parent and records which child reported a collision.
    /// </summary>
    private class Handler : MonoBehaviour, IChildCollisionHandler
    {
        public GameObject Child;

        public void OnChildObjectCollisionEnter2D(Collision2D collisionInfo, GameObject child)
        {
            Child = child;
        }
    }

    [Fact]
    public void ConstraintsCollisionsShadowAnimationAndEditorModeComponents()
    {
        TestGame.Fresh();
        var parent = new GameObject("Parent");
        // The parent is turned 30 degrees about z, so the body starts with a world rotation that
        // ConstraintRotation must undo.
        parent.transform.eulerAngles = new Vector3(0f, 0f, 30f);
        var body = new GameObject("Body");
        body.transform.SetParent(parent.transform, false);
        body.transform.localPosition = new Vector3(1f, 2f, 3f);
        body.AddComponent<ConstarintPosition>();
        body.AddComponent<ConstraintRotation>();
        body.AddComponent<BoxCollider2D>();
        var other = new GameObject("Other").AddComponent<CircleCollider2D>();
        body.AddComponent<IgnoreCollision>().Ignored = other;
        var handler = parent.AddComponent<Handler>();
        body.AddComponent<ChildCollisonToParent>().Parent = parent;
        var sprite = body.AddComponent<SpriteRenderer>();
        sprite.sprite = new Sprite { name = "A" };
        var shadow = body.AddComponent<Shadow>();
        var animation = body.AddComponent<CharactersAnimation>();
        animation.source = body.AddComponent<AudioSource>();
        // The first frame runs with the starting position and sprite before they change below.
        EngineHost.RunFrame();

        body.transform.localPosition = new Vector3(5f, 6f, 7f);
        sprite.sprite = new Sprite { name = "B" };
        EngineHost.RunFrame();
        EngineHost.RunFrame();
        // After the move to (5, 6, 7), x and y return to the starting 1 and 2, while z keeps the
        // new 7.
        Assert.Equal(new Vector3(1f, 2f, 7f), body.transform.localPosition);
        // The world z rotation is held at 0, to 3 decimals, despite the parent's 30 degrees.
        Assert.Equal(0f, body.transform.eulerAngles.z, 3);
        Assert.True(Physics2D.GetIgnoreCollision(body.GetComponent<Collider2D>(), other));
        // A collision sent to the child reaches the parent's IChildCollisionHandler, with the body
        // passed as the child.
        body.SendMessage("OnCollisionEnter2D", new Collision2D { collider = other });
        Assert.Same(body, handler.Child);

        // Shadow made one child that copies the current sprite B with alpha 50 of 255. It sits 0.1
        // right of and 0.1 below the body in world space.
        var shade = body.transform.Cast<Transform>().Single();
        Assert.Equal(("B", 50), (shade.GetComponent<SpriteRenderer>().sprite.name, (int)((Color32)shade.GetComponent<SpriteRenderer>().color).a));
        Assert.True(Vector3.Distance(body.transform.position + new Vector3(0.1f, -0.1f, 0f), shade.position) < 1e-4f);
        // Disabling the Shadow component deactivates its child.
        shadow.enabled = false;
        Assert.False(shade.gameObject.activeSelf);

        animation.AnimationStart();
        Assert.True(animation.source.isPlaying);
        animation.AnimationStop();
        Assert.False(animation.source.isPlaying);

        // EditorMode switches the static GameManager.IsEditorMode on and off.
        var mode = body.AddComponent<EditorMode>();
        mode.EnableEditorMode();
        Assert.True(GameManager.IsEditorMode);
        mode.DisableEditorMode();
        Assert.False(GameManager.IsEditorMode);
    }

    [Fact]
    public void ToolboxShadowGridBackgroundAndDragComponents()
    {
        // Starts level 1 in the game scene. A trampoline is dragged out of the toolbox, then moved
        // with ControlMove, and the test expects it at (2, 1) once rounded to two decimals.
        TestGame.Start("GameScene", 1);
        Host.Execute("click ButtonOk");
        Host.Execute("drag TrampolineToolbox(Clone) -3 -3");
        Host.Execute("drag ControlMove 2 1");
        var placed = UnityEngine.Object.FindObjectsOfType<TrampolineObject>().Single().transform.position;
        Assert.Equal((2f, 1f), ((float)Math.Round(placed.x, 2), (float)Math.Round(placed.y, 2)));

        // The prefab is scaled by 2 and given a 40-wide icon and a ToolBoxShadow. The element must
        // keep both on the item it creates from the prefab.
        var prefab = EngineHost.CreatePrefab("Item");
        prefab.transform.localScale = new Vector3(2f, 2f, 1f);
        var icon = prefab.AddComponent<UI2DSprite>();
        icon.sprite2D = new Sprite { name = "Icon" };
        icon.width = 40;
        prefab.AddComponent<ToolBoxShadow>();
        var element = new GameObject("Element").AddComponent<DraggableElement>();
        element.ToolboxItemPerfab = prefab;

        // Eight cells at 4 per line make two rows of 200 by 400 cells, and the two background
        // sprites are placed by Reposition.
        var grid = new GameObject("Grid").AddComponent<UIGridEx>();
        (grid.cellWidth, grid.cellHeight, grid.maxPerLine) = (200f, 400f, 4);
        for (int i = 0; i < 8; i++)
        {
            new GameObject("Cell").transform.SetParent(grid.transform, false);
        }
        grid.BgSpriteTop = new GameObject("Top").AddComponent<UISprite>();
        grid.BgSpriteBottom = new GameObject("Bottom").AddComponent<UISprite>();
        grid.Reposition();
        // A tenth of a second of frames lets the DraggableElement create its item.
        Host.Run(0.1f);

        // The element holds one item made from the prefab, still at scale 2. The item's shadow
        // child copies the icon sprite and the width 40, with alpha 50.
        var item = element.transform.Cast<Transform>().Single();
        Assert.Equal(2f, item.localScale.x);
        var itemShadow = item.Cast<Transform>().Single().GetComponent<UI2DSprite>();
        Assert.Equal(("Icon", 40, 50), (itemShadow.sprite2D.name, itemShadow.width, (int)((Color32)itemShadow.color).a));
        Assert.Equal((200, 200), (grid.BgSpriteTop.width, grid.BgSpriteTop.height));
        Assert.Equal(new Vector3(150f, -280f, 0f), grid.BgSpriteTop.transform.localPosition);
        Assert.Equal(new Vector3(100f, -400f, 0f), grid.BgSpriteBottom.transform.localPosition);
    }
}
