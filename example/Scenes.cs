/*
 * Builds MainScene and GameScene entirely in code. Go and Camera create named objects, and Start
 * puts GameStart in place first. Each builder then adds components and fills the scripts' fields.
 * Public fields are set directly, while private ones go through Prefabs.Set with the field name as
 * a string. Buttons are tied to a target's method by name through Prefabs.Button, or to a delegate
 * through Host.Bind. Renaming an object, a field or a method elsewhere therefore means changing
 * the matching string here.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The builders of MainScene and GameScene: the objects the scripts find by name or through
/// serialized fields, with the scene's buttons bound to the game's methods.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// With worldPositionStays false, the child keeps its local defaults, so it sits at its
    /// parent's origin rather than at the world origin.
    /// </summary>
    private static GameObject Go(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    /// <summary>
    /// Each camera is placed at z = -10, behind objects at z = 0, since a Unity camera looks along
    /// +z by default.
    /// </summary>
    private static Camera Camera(string name)
    {
        var camera = Go(name).AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 0f, -10f);
        return camera;
    }

    /// <summary>
    /// The start comes first, so the services are there before any other script asks for them.
    /// </summary>
    private static void Start()
    {
        // Clears Host's bindings before this build adds its own, so a binding from an earlier
        // build does not carry over.
        Host.ClearBindings();
        Go("GameStart").AddComponent<GameStart>();
    }

    public static void BuildGameScene()
    {
        Start();
        var gameRoot = Go("GameRoot");
        var gameZone = Go("GameZone", gameRoot);
        var gameCamera = Camera("GameCamera");
        // With this tag, Camera.main returns the game camera rather than the UI camera.
        gameCamera.gameObject.tag = "MainCamera";
        gameCamera.gameObject.AddComponent<CameraMovement>();
        var uiCamera = Camera("UICamera");
        uiCamera.gameObject.AddComponent<UICamera>();
        var surface = Go("DragDropSurface");
        surface.AddComponent<DragDropSurface>();
        // The collider gives the drag surface an 18 by 10 unit area at the origin.
        surface.AddComponent<BoxCollider2D>().size = new Vector2(18f, 10f);

        var feedback = Go("FeedbackControl");
        var feedbackControl = feedback.AddComponent<FeedbackControl>();
        Prefabs.FeedbackParts(feedbackControl, gameZone);

        var uiRoot = Go("UI Root");
        var gameManager = uiRoot.AddComponent<GameManager>();
        var dialogs = uiRoot.AddComponent<DialogController>();
        var builderObject = Go("LevelBuilder");
        var levelBuilder = builderObject.AddComponent<LevelBuilder>();

        // Public fields are assigned here. The private serialized ones below are reached through
        // Prefabs.Set, whose string must match GameManager's field name exactly.
        gameManager.Dialogs = dialogs;
        gameManager._feedbackCntrol = feedbackControl;
        gameManager.ItemsContainerPerfab = Prefabs.ToolboxContainer;
        var grid = Go("ToolboxGrid", uiRoot).AddComponent<UIGrid>();
        grid.maxPerLine = 1;
        gameManager.ScrollViewGrid = grid;
        gameManager.TimerLabel = Go("Timer", uiRoot).AddComponent<UILabel>();
        gameManager.TimerInput = Go("TimerInput", uiRoot).AddComponent<UIInput>();
        var timerAnimation = Go("TimerAnimation", uiRoot).AddComponent<UILabel>();
        // The timer animation label sits one unit below the root and stays hidden until
        // GameManager shows it.
        timerAnimation.transform.localPosition = new Vector3(0f, -1f, 0f);
        timerAnimation.gameObject.SetActive(false);
        Prefabs.Set(gameManager, "_timerAnimationText", timerAnimation);
        Prefabs.Set(gameManager, "_hintsCount", Go("HintsCount", uiRoot).AddComponent<UILabel>());
        // Prefabs.Button creates a child of uiRoot with the given name and returns it as a
        // GameObject. Clicking it calls the named method on levelBuilder, so "SaveLevelClick" must
        // match LevelBuilder's method name.
        gameManager.SaveButton = Prefabs.Button(uiRoot, "ButtonSave", levelBuilder, "SaveLevelClick");
        gameManager.RollbackButton = Prefabs.Button(uiRoot, "ButtonRollback", levelBuilder, "Rollback");
        gameManager.NextButton = Prefabs.Button(uiRoot, "ButtonNext", levelBuilder, "NextLevel");
        // Rollback and Next start hidden; only Save is visible when the scene opens.
        gameManager.RollbackButton.SetActive(false);
        gameManager.NextButton.SetActive(false);
        Prefabs.Set(gameManager, "_editorGrid", Go("EditorGrid", uiRoot));
        Prefabs.Set(gameManager, "_buttonPlay", Prefabs.Button(uiRoot, "ButtonPlay", gameManager, "StartGame"));
        var stop = Prefabs.Button(uiRoot, "ButtonStop", gameManager, "StopGame");
        stop.SetActive(false);
        Prefabs.Set(gameManager, "_buttonStop", stop);
        var help = Prefabs.Button(uiRoot, "ButtonHint", gameManager, "ShowHintObjects");
        // The help field holds a UIButton component added to the hint button, not the GameObject
        // itself.
        Prefabs.Set(gameManager, "_buttonHelp", help.AddComponent<UIButton>());
        var stopMessage = Go("StopMessage", uiRoot);
        stopMessage.SetActive(false);
        Prefabs.Set(gameManager, "_stopMessage", stopMessage);
        Prefabs.Set(gameManager, "_buttonArrow", Go("ButtonArrow", uiRoot).AddComponent<UIButton>());
        Prefabs.Set(gameManager, "_topPanel", Go("TopPanel", uiRoot).AddComponent<UITexture>());
        var tipsArrow = Go("TipsArrow", uiRoot);
        tipsArrow.SetActive(false);
        Prefabs.Set(gameManager, "_tipsArrow", tipsArrow);
        Prefabs.Set(gameManager, "_levelBuilder", levelBuilder);
        // The pause button is not stored anywhere; it only opens the mission info dialog.
        Prefabs.Button(uiRoot, "ButtonPause", dialogs, "ShowMissionInfoDialog");

        Prefabs.Set(levelBuilder, "_levelObjects", Prefabs.LevelObjects.ToArray());
        Prefabs.Set(levelBuilder, "_camerMovement", gameCamera.GetComponent<CameraMovement>());
        // The three backgrounds are new Sprites with nothing but their names set.
        Prefabs.Set(levelBuilder, "_levelBackGrounds", new[] { new Sprite { name = "Background0" }, new Sprite { name = "Background1" }, new Sprite { name = "Background2" } });
        Prefabs.Set(levelBuilder, "levelBackGround", Go("Background", gameRoot).AddComponent<SpriteRenderer>());
        // In editor mode, the toolbox lists every level object with a Count of 0.
        if (GameManager.IsEditorMode)
        {
            gameManager.ToolboxItems = Prefabs.LevelObjects.ConvertAll(o => new ToolboxItem { ItemPerfab = o.ToolboxPrefab, Count = 0 }).ToArray();
            // The server address is saved under "PlatformServerUrl" only when Host.Server is set,
            // so an earlier saved value stays otherwise.
            if (Host.Server != null)
            {
                PlayerPrefs.SetString("PlatformServerUrl", Host.Server);
            }
            // This button is a plain object bound by name through Host.Bind to a static delegate,
            // rather than made by Prefabs.Button.
            Go("ButtonUpdateLevels", uiRoot);
            Host.Bind("ButtonUpdateLevels", LevelsDataManager.UpdateLevelsFromServer);
        }
    }

    public static void BuildMainScene()
    {
        Start();
        // MainScene has only the UI camera.
        Camera("UICamera").gameObject.AddComponent<UICamera>();
        var menu = Go("Menu");
        var uiManager = menu.AddComponent<UIManager>();
        var editorMode = menu.AddComponent<EditorMode>();
        var dialogs = menu.AddComponent<DialogController>();
        var missions = Go("Missions", menu);
        var start = Prefabs.Button(menu, "ButtonStart", uiManager, "ShowMissionsList");
        // Two separate UIPlayTween components let the start button play tweens on both the
        // missions list and its background.
        start.AddComponent<UIPlayTween>().tweenTarget = missions;
        start.AddComponent<UIPlayTween>().tweenTarget = Go("MissionsBackground", menu);
        Prefabs.Button(menu, "ButtonExit", uiManager, "Exit");
        Prefabs.Button(menu, "ButtonFacebookPage", uiManager, "OpenFacebookUrl");
        Prefabs.Button(menu, "ButtonEditorOn", editorMode, "EnableEditorMode");
        Prefabs.Button(menu, "ButtonEditorOff", editorMode, "DisableEditorMode");
        Prefabs.Button(menu, "ButtonOptions", dialogs, "ShowOptionsDialog");
        Prefabs.Button(menu, "ButtonStore", dialogs, "ShowStoreGemsCategory");
        var list = missions.AddComponent<InfiniteVerticalScroll>();
        var content = Go("Content", missions);
        content.AddComponent<VerticalLayoutGroup>().spacing = 10f;
        list.content = (RectTransform)content.AddComponent<RectTransform>();
        // The level count is the number of files matching "L*.txt" in the Levels folder. Items are
        // numbered 1 to n in loop order whatever the file names are, so three files give Level1,
        // Level2 and Level3.
        var levelFiles = System.IO.Directory.GetFiles(System.IO.Path.Combine(Application.dataPath, "RubesLab/Resources/Levels"), "L*.txt");
        for (int number = 1; number <= levelFiles.Length; number++)
        {
            // This per-iteration copy is needed because the C# for-loop variable is shared by all
            // iterations. Without it, every lambda would see the final value, n + 1.
            var level = number;
            var item = Go("Level" + level, content);
            item.AddComponent<LayoutElement>().minHeight = 100f;
            item.AddComponent<Text>().text = "Level " + level;
            // A locked level's item starts nothing.
            Host.Bind(item.name, () =>
            {
                // The level number is 1-based and the items are 0-based, so Level1 reads Items[0].
                if (StorageManager.Levels.Items[level - 1].State != LevelStateEnum.Locked)
                {
                    ScenesManager.LoadLevel(level);
                }
            });
        }
        // The list is hidden only after all its items are built.
        missions.SetActive(false);

        var leaderboard = Go("Leaderboard", menu);
        var topPlayers = leaderboard.AddComponent<TopPlayersView>();
        topPlayers.PlayerItemPerfab = Prefabs.PlayerRow;
        topPlayers.FacebookDialog = Go("FacebookDialog", leaderboard);
        foreach (var panel in new[] { "Init", "Connect", "Connecting", "Fail" })
        {
            // The four panels are children of the dialog and are found later by name, which is why
            // "Init" and "Connect" are bound below.
            Go(panel, topPlayers.FacebookDialog).AddComponent<UIWidget>();
        }
        Host.Bind("Init", FBManager.Init);
        // GameObject.Find returns only active objects, so the "Connect" panel must still be active
        // here and its name must be unique in the scene.
        Prefabs.Button(GameObject.Find("Connect"), "ButtonConnect", topPlayers, "LoginAndFillScopes");
        topPlayers.TopPlayersDialog = Go("TopPlayersDialog", leaderboard);
        var rows = Go("Rows", topPlayers.TopPlayersDialog);
        rows.AddComponent<UIScrollView>();
        // With maxPerLine set to 1, the grid lays out one player row per line.
        Go("Grid", rows).AddComponent<UIGrid>().maxPerLine = 1;

        var credits = Go("Credits", menu).AddComponent<Credits>();
        // The credits view area is 400 by 300 with its corner at the origin.
        credits.viewArea = new Rect(0f, 0f, 400f, 300f);
        var creditsScroll = Go("CreditsScroll", menu).AddComponent<CreditsScroll>();
        creditsScroll.ScrollView = Go("CreditsView", creditsScroll.gameObject).AddComponent<UIScrollView>();
        creditsScroll.DelayOnStart = 1f;
    }
}
