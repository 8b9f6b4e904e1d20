/*
 * Runs one level session in the game scene, in both play and editor mode. Awake fetches services
 * from ServiceLocator and toggles editor-only UI. Start sets the singleton, and FillToolbox builds
 * the toolbox and starts the countdown. StartGame saves a snapshot of the current layout through
 * LevelBuilder and activates the objects. StopGame destroys the zone's contents and reloads that
 * snapshot, so StartGame must run before StopGame. Goal and file objects report activation to
 * FinishGameWithDelay, which after a delay either fails the level or scores it with
 * CalculateScore, saves it and shows the result. IsPause, the timer, hints and the Escape key all
 * work together through PauseGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameAnalyticsSDK;
using UnityEngine;

/// <summary>
/// Pairs a toolbox prefab with how many copies the player gets. Editor mode ignores Count and shows
/// one of each.
/// </summary>
[System.Serializable]
public class ToolboxItem
{
    public GameObject ItemPerfab;
    public int Count;

    public Type GetBaseObjectType()
    {
        // Follows the chain from the toolbox prefab's ToolBoxItem component to the placed-object
        // prefab's BaseObject. UpdateToolBox uses the resulting runtime type to find the matching
        // toolbox container.
        return ItemPerfab.GetComponent<ToolBoxItem>().prefab.GetComponent<BaseObject>().GetType();
    }

}

public class GameManager : MonoBehaviour
{

    public static GameManager Instance;

    public ToolboxItem[] ToolboxItems;
    public UIGrid ScrollViewGrid;
    public bool IsPause;
    public FeedbackControl _feedbackCntrol;
    public GameObject ItemsContainerPerfab;
    public DialogController Dialogs;
    public UILabel TimerLabel;
    public UIInput TimerInput;
    [SerializeField]
    private UILabel _timerAnimationText;
    public GameObject SaveButton;
    public GameObject RollbackButton;
    public GameObject NextButton;
    [SerializeField]
    private UILabel _hintsCount;

    [Header("Goal Conditions")]
    public List<BaseObject> GoalObjects;
    public List<BaseObject> BonusObjects;
    /// <summary>
    /// Activating any of these fails the level (see FinishGame).
    /// </summary>
    public List<BaseObject> FileObjects;
    /// <summary>
    /// Replaced with an empty list in Awake, so values set in the inspector are discarded.
    /// </summary>
    public List<BaseObject> HintObjects;

    /// <summary>
    /// Countdown length in seconds. It also sets the base of the three-star threshold in
    /// CalculateScore.
    /// </summary>
    public int MaxGameTime;

    public int ScoreMultiplier = 100;
    public float BonusMultiplier = 1.5f;
    public float ToolBoxMultiplier = 1.1f;

    #region Private Fields
    /// <summary>
    /// Seconds left. UpdateTimer lowers it, and the bonus-time animations raise it.
    /// </summary>
    private int _currentTime;
    private Camera _gameCamera;
    /// <summary>
    /// Set once a result has been handled, so later activations and the tips coroutine stop.
    /// </summary>
    private bool _isFinished;
    private Coroutine _stopTipsRoutine;
    #endregion

    private ILifeService _lifeService;
    private IGameInfoServices _gameInfoServices;
    private ITipsService _tipsService;
    private IDialogService _dialogService;

    /// <summary>
    /// Static, so other components can tell the simulation phase from the building phase.
    /// </summary>
    public static bool IsGameStarted { get; private set; }

    public static bool IsEditorMode { get; set; }

    [SerializeField] private GameObject _editorGrid;
    [SerializeField] private GameObject _buttonPlay;
    [SerializeField] private GameObject _buttonStop;
    [SerializeField] private UIButton _buttonHelp;
    [SerializeField] private GameObject _stopMessage;
    [SerializeField] private UIButton _buttonArrow;
    [SerializeField] private UITexture _topPanel;
    [SerializeField] private GameObject _tipsArrow;

    [SerializeField] private LevelBuilder _levelBuilder;
    /// <summary>
    /// Layout captured in StartGame and restored in StopGame.
    /// </summary>
    private static LevelData _levelData;

    private void Awake()
    {
        _lifeService = ServiceLocator.Get<ILifeService>();
        _gameInfoServices = ServiceLocator.Get<IGameInfoServices>();
        _tipsService = ServiceLocator.Get<ITipsService>();
        _dialogService = ServiceLocator.Get<IDialogService>();
        // Editor mode swaps the read-only timer label for an editable input and shows the save
        // button and grid.
        SaveButton.SetActive(IsEditorMode);
        TimerLabel.gameObject.SetActive(!IsEditorMode);
        TimerInput.gameObject.SetActive(IsEditorMode);
        HintObjects = new List<BaseObject>();
        UpdateHintsCount();
        _editorGrid.SetActive(IsEditorMode);
    }

    private void UpdateHintsCount()
    {
        _hintsCount.text = _gameInfoServices.Hints.ToString();
    }

    void Start()
    {
        // The singleton is assigned in Start, not Awake, so other objects must not read Instance
        // during their own Awake.
        Instance = this;
        _feedbackCntrol = GameObject.Find("FeedbackControl").GetComponent<FeedbackControl>();

        _gameCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
        _currentTime = MaxGameTime;

        //Show missions for early levels
        if (ScenesManager.CurrentLevel < 4)
        {
            IsPause = true;
            _dialogService.Open<MissionInfoDialog>(false, () =>
            {
                IsPause = false;
            }, true);
        }
        else
        {
            IsPause = false;
        }

        IsGameStarted = false;
        // Triggers must respond to queries while the player arranges objects. StartGame turns this
        // off during the simulation.
        UnityEngine.Physics2D.queriesHitTriggers = true;

        //analytics
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, string.Format("Level {0}", ScenesManager.CurrentLevel));
    }
    

    /// <summary>
    /// Editor mode gets one container per item type. Play mode fills each container with Count
    /// copies of the prefab.
    /// </summary>
    public void FillToolbox()
    {
        foreach (ToolboxItem item in ToolboxItems)
        {
            var itemContainer = NGUITools.AddChild(ScrollViewGrid.gameObject, ItemsContainerPerfab);
            
            //в редакторе , у каждого игрового предмета по одному контейнеру
            if (IsEditorMode)
            {
                itemContainer.GetComponentInChildren<ToolBoxItemContainer>().ToolBoxItem = item;
                GameObject scrollViewItem = NGUITools.AddChild(itemContainer.GetComponentInChildren<ToolBoxItemContainer>().gameObject, item.ItemPerfab);
                scrollViewItem.GetComponent<UI2DSprite>().depth = 10;
            }
            //в игре , каждого игргового предмета по столкьо контейнеров, сколько этого предмета в игре
            else
            {
                for (int i = 0; i < item.Count; i++)
                {
                    GameObject scrollViewItem = NGUITools.AddChild(itemContainer.GetComponentInChildren<ToolBoxItemContainer>().gameObject, item.ItemPerfab);
                    scrollViewItem.GetComponent<UI2DSprite>().depth = 10;
                }
            }
        }

        ScrollViewGrid.Reposition();
        AddObjectsListeners();

        if (IsEditorMode)
        {
            TimerInput.value = MaxGameTime.ToString();
        }

        _currentTime = MaxGameTime;

        TimerLabel.text = _currentTime.ToString();
        // Delays the first timer tick until the bonus animations have played. Double time alone
        // gives 1+2=3 s. Double plus extra time gives 1+2+1=4 s. Extra time alone gives 1+1+1=3 s,
        // because both the else-if and the following check add to it.
        float invokeTime = 1f;
        if (!IsEditorMode)
        {
            if (_gameInfoServices.IsDoubleTime)
            {
                // This fires once. The x2 callback chains the additional-time animation itself,
                // which is why the else-if skips scheduling it a second time.
                Invoke("InvokeDoubleTimeAnimation", 1f);
                invokeTime += 2f;
            }
            else if (_gameInfoServices.AdditionalTime > 0)
            {
                Invoke("InvokeAdditionalTimeAnimation", 1f);
                invokeTime += 1f;
            }
            if (_gameInfoServices.AdditionalTime > 0)
            {
                invokeTime += 1f;
            }
        }
        // Ticks once per second from then on. UpdateTimer itself skips while paused or in editor
        // mode.
        InvokeRepeating("UpdateTimer", invokeTime, 1f);
    }

    /// <summary>
    /// Uses assignment instead of +=, so calling this again after StopGame reloads the level
    /// replaces handlers instead of stacking them. Goal and file objects share one handler, and
    /// FinishGame tells them apart.
    /// </summary>
    public void AddObjectsListeners()
    {
        foreach (BaseObject obj in this.GoalObjects)
        {
            obj.OnMechanicActivate = FinishGameWithDelay;
        }
        foreach (BaseObject obj in this.FileObjects)
        {
            obj.OnMechanicActivate = FinishGameWithDelay;
        }
    }

    private void InvokeDoubleTimeAnimation()
    {
        ShowTimeAnimation("x2", () =>
        {
            // Double time adds a full MaxGameTime. For example, 60 s becomes 120 s before any
            // extra time is added.
            _currentTime += MaxGameTime;
            TimerLabel.text = _currentTime.ToString();
            if (_gameInfoServices.AdditionalTime > 0)
            {
                InvokeAdditionalTimeAnimation();
            }
        }
        );
    }

    private void InvokeAdditionalTimeAnimation()
    {
        ShowTimeAnimation(string.Format("+{0}", _gameInfoServices.AdditionalTime), () =>
        {
            _currentTime += _gameInfoServices.AdditionalTime;
            TimerLabel.text = _currentTime.ToString();
        }
        );
    }


    /// <summary>
    /// Moves the label to local Y 0 over one second, then hides it and puts it back at its start
    /// position so it can be reused.
    /// </summary>
    private void ShowTimeAnimation(string text, Action callback = null)
    {
        _timerAnimationText.text = text;
        _timerAnimationText.gameObject.SetActive(true);
        Transform label = _timerAnimationText.transform;
        var startPosition = _timerAnimationText.transform.localPosition;
        label.DOLocalMoveY(0, 1f).OnComplete(() =>
        {
            _timerAnimationText.gameObject.SetActive(false);
            _timerAnimationText.transform.localPosition = startPosition;
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// Adjusts the count on the first toolbox container whose prefab's BaseObject has the same
    /// runtime type as obj. Nothing happens if none matches.
    /// </summary>
    public void UpdateToolBox(BaseObject obj, bool increase)
    {
        ToolBoxItemContainer existing = ScrollViewGrid.gameObject.GetComponentsInChildren<ToolBoxItemContainer>()
            .FirstOrDefault(i => i.ToolBoxItem.GetBaseObjectType() == obj.GetType());
        if (existing != null)
            if (increase)
                existing.IncreaseCount();
            else
                existing.DecreaseCount();
    }

    public void StartGame()
    {
        var objects = GameObject.FindObjectsOfType<BaseObject>();

        // Play is refused while any object sits in a forbidden position, and that object's
        // feedback popup is shown instead.
        if (objects.Any(o => o.ForbiddenPosition))
        {
            var forbiddenObject = objects.First(o => o.ForbiddenPosition);
            forbiddenObject.SetFeedbackControlPosition();
            return;
        }

        _tipsArrow.SetActive(false);

        _buttonPlay.SetActive(false);
        _buttonStop.SetActive(true);
        _buttonHelp.isEnabled = false;
        _stopMessage.SetActive(true);
        _buttonArrow.isEnabled = false;
        _topPanel.color = new Color32(160, 160, 160, 255);
        UnityEngine.Physics2D.queriesHitTriggers = false;
        //closeing feedbackControl popup if show and activating objects
        GameObject gameZone = GameObject.Find("GameZone");
        GameObject gameRoot = GameObject.Find("GameRoot");
        // Turning GameRoot off and on makes its active components run their OnDisable and OnEnable
        // callbacks again at the moment play begins.
        gameRoot.SetActive(false);
        gameRoot.SetActive(true);
        IsGameStarted = true;
        _feedbackCntrol.Disable();
        foreach (Rigidbody2D body in GameObject.FindObjectsOfType<Rigidbody2D>())
        {
            body.simulated = true;
        }
        foreach (var obj in objects)
        {
            // Hint objects stay inactive in play mode but run in editor mode.
            if(!obj.isHintObject || IsEditorMode)
            obj.Activate();
        }
        _gameCamera.GetComponent<CameraMovement>().MoveToCenter();
        _gameCamera.GetComponent<CameraMovement>().ZoomOut();

        //showing hint
        if (_tipsService.ShouldShowHint(TipsStep.StartLevel))
        {
            _tipsService.CompleteStep(TipsStep.StartLevel);
        }

        // Saved after the objects are activated and the game has started, and restored by
        // StopGame.
        _levelData = _levelBuilder.SaveLevelData();

        //check forgotten beginner
        if (ScenesManager.CurrentLevel < 4)
            _stopTipsRoutine = StartCoroutine(StopTipsRoutine());
    }

    /// <summary>
    /// Checks every 0.3 s whether the ball has drifted more than 25 units from the origin, and if
    /// so shows the tips arrow once. It ends early when play stops, the level finishes, or no ball
    /// exists.
    /// </summary>
    private IEnumerator StopTipsRoutine()
    {
        var ball = FindObjectOfType<BallObject>();
        yield return new WaitForSeconds(1f);
        while (!_tipsArrow.activeSelf)
        {
            if (!IsGameStarted || _isFinished || ball == null)
                yield break;

            if (Vector3.Distance(ball.transform.position, Vector3.zero) > 25f)
                _tipsArrow.SetActive(true);
            yield return new WaitForSeconds(0.3f);
        }
    }

    public void StopGame()
    {
        _tipsArrow.SetActive(false);
        _buttonPlay.SetActive(true);
        _buttonStop.SetActive(false);
        _buttonHelp.isEnabled = true;
        _stopMessage.SetActive(false);
        _buttonArrow.isEnabled = true;
        _topPanel.color = new Color32(255, 255, 255, 255);

        GameObject gameZone = GameObject.Find("GameZone");
        // Clears every child of GameZone except ConnectedTemp before the snapshot is rebuilt.
        // AddObjectsListeners must then run again, because the reloaded objects have no handlers.
        foreach (Transform item in gameZone.transform)
            if (item.name != "ConnectedTemp")
                Destroy(item.gameObject);

        _levelBuilder.LoadLevelData(_levelData);
        AddObjectsListeners();
        UnityEngine.Physics2D.queriesHitTriggers = true;

        IsGameStarted = false;
        if (ScenesManager.CurrentLevel < 4)
            StopCoroutine(_stopTipsRoutine);
    }

    public void PauseGame(bool isPause)
    {
        IsPause = isPause;
        // A timeScale of 0 also freezes physics and the DOTween and WaitForSeconds timing that use
        // scaled time.
        Time.timeScale = IsPause ? 0 : 1;
    }

    public void UpdateTimer()
    {
        if (IsPause || IsEditorMode)
            return;
        _currentTime--;
        TimerLabel.text = _currentTime.ToString();
        if (_currentTime <= 0)
            GameOver();
    }

    /// <summary>
    /// Waits 1.5 s so the physics can settle, then checks file objects first, so one activated file
    /// object means failure even if every goal was reached. Success requires all goals. _isFinished
    /// makes sure only one call acts on the result.
    /// </summary>
    public IEnumerator FinishGame()
    {
        yield return new WaitForSeconds(1.5f);
        if (_isFinished || !IsGameStarted) yield break;
        //success
        if (FileObjects.Any(g => g.IsMechanicActivated))
        {
            _isFinished = true;
            GameOver();
            yield break;
        }
        if (GoalObjects.All(g => g.IsMechanicActivated))
        {
            _isFinished = true;

            int stars;
            float score;
            // Called only after the file check, so no file object is active here and the file
            // factor in CalculateScore stays 1.
            CalculateScore(out stars, out score);

            // In editor mode, the player is first asked whether to save the level. The success
            // dialog then appears either after the save with a one-second delay, or straight after
            // the dialog is closed.
            if (IsEditorMode)
            {
                var dg = ServiceLocator.Get<IDialogService>().Open<CommonDialog>(false, null);
                dg.SetMessageString("Would you like save level?");
                dg.SetActionString("YES");
                dg.onCompleteAction = () =>
                {
                    GameObject.Find("LevelBuilder").GetComponent<LevelBuilder>().SaveLevelClick();
                    StartCoroutine(ShowSuccesDialofWithDelay(stars, (int)score));
                };
                dg.onCloseAction = () =>
                {
                    Dialogs.ShowMissionSucceedDialog(stars, (int)score, ScenesManager.CurrentLevel);
                };
            }
            else
            {
                Dialogs.ShowMissionSucceedDialog(stars, (int)score, ScenesManager.CurrentLevel);
            }
            _lifeService.AddEnergy(1);

            //save result
            int levelNumber = ScenesManager.CurrentLevel;
            var bonuses = BonusObjects.Where(b => b.IsMechanicActivated).Select(o => o.ObjectID).ToList();
            bool isNew = false;
            // Stores the stars, the score truncated to an int, and the ids of the bonus objects
            // that were activated.
            StorageManager.Levels.SetLeveleCompleted(levelNumber, stars, (int)score, bonuses, out isNew);

            //analytics
            GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, string.Format("Level {0}", ScenesManager.CurrentLevel));
        }
    }

    public IEnumerator ShowSuccesDialofWithDelay(int stars, int score)
    {
        yield return new WaitForSeconds(1f);
        Dialogs.ShowMissionSucceedDialog(stars, score, ScenesManager.CurrentLevel);
    }

    public void FinishGameWithDelay()
    {
        StartCoroutine(FinishGame());
    }

    /// <summary>
    /// Pauses the game, which stops the timer and physics, before showing the failure dialog. It is
    /// reached by the timer running out or by an activated file object.
    /// </summary>
    public void GameOver()
    {
        PauseGame(true);
        Dialogs.ShowMissionFailedDialog();
        //analytics
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, string.Format("Level {0}", ScenesManager.CurrentLevel));
    }

    public void RestartGame()
    {
        ScenesManager.LoadLevel(ScenesManager.CurrentLevel);
    }

    /// <summary>
    /// With no activated bonuses or files, each factor falls back to 1 instead of 0. Example:
    /// MaxGameTime 60, ScoreMultiplier 100, BonusMultiplier 1.5, two bonus objects. star3Points =
    /// 60*0.7*100*3 = 12600. With 40 s left and one bonus activated, score = 40*100*1.5/1 = 6000.
    /// The ratio is about 0.48, which gives 2 stars. A ratio above 0.7 gives 3 stars.
    /// </summary>
    public void CalculateScore(out int stars, out float score)
    {
        float bonusesTotalKF = BonusObjects.Count() * BonusMultiplier;
        bonusesTotalKF = bonusesTotalKF > 0 ? bonusesTotalKF : 1;
        float star3Points = MaxGameTime * 0.7f * ScoreMultiplier * bonusesTotalKF;
        float bonusesKF = BonusObjects.Where(b => b.IsMechanicActivated).Count() * BonusMultiplier;
        bonusesKF = bonusesKF > 0 ? bonusesKF : 1;

        float filexKF = FileObjects.Where(b => b.IsMechanicActivated).Count() * BonusMultiplier;
        filexKF = filexKF > 0 ? filexKF : 1;

        //перемножил бонусы и время для корректного подсчета
        score = (_currentTime * ScoreMultiplier) * bonusesKF / filexKF;

        stars = 1;

        float starRatio = score / star3Points;
        if (starRatio > 0.4)
            stars = 2;

        if (starRatio > 0.7)
            stars = 3;

        Debug.Log(starRatio);
    }

    /// <summary>
    /// Spends one hint to show every hint object with a 10-step color animation. With no hints
    /// left, it pauses and offers the store filtered to hints, and unpauses when the store or the
    /// message closes.
    /// </summary>
    public void ShowHintObjects()
    {
        if (IsEditorMode) return;
        //шаг обучения
        if (_tipsService.ShouldShowHint(TipsStep.UsedHint))
            _tipsService.CompleteStep(TipsStep.UsedHint);


        if (_gameInfoServices.Hints > 0)
        {
            foreach (BaseObject o in HintObjects)
            {
                o.gameObject.SetActive(true);
                StartCoroutine(o.SetSpriteAnimColor(10));
            }
            _gameInfoServices.Hints--;
            UpdateHintsCount();
        }
        else
        {
            Instance.PauseGame(true);
            Dialogs.ShowCommonMessage("DontHaveTips", "BUY", ItemIcon.TipsIcon, () =>
            {
                var storeDialog = ServiceLocator.Get<IDialogService>().Open<StoreDialog>(false, () =>
                {
                    Instance.PauseGame(false);
                    UpdateHintsCount();
                });
                storeDialog.SetCategory((int)ShopItemCategory.Hints);
            }, () =>
            {
                Instance.PauseGame(false);
            });
        }
    }

    private void Update()
    {
        HandleBackButton();
    }

    /// <summary>
    /// Escape closes the top dialog and unpauses. If no dialog is open, it opens the mission info
    /// dialog instead.
    /// </summary>
    private void HandleBackButton()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            var dialogService = ServiceLocator.Get<IDialogService>();
            if (dialogService.HasOpenedDialogs())
            {
                dialogService.GetLastDialog().CloseAction();
                PauseGame(false);
            }
            else
            {
                Dialogs.ShowMissionInfoDialog();
            }
        }
    }

}
