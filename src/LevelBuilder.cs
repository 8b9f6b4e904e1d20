/*
 * Builds a level's objects under the game zone from LevelData, and writes the current scene back
 * into LevelData for saving. Start picks the source: the static snapshot when IsReload is set, a
 * chosen server version in editor mode, or a Resources file otherwise. The server path waits in a
 * coroutine until the callback fills _levelData. Loading runs two passes: the first creates every
 * object and registers it in GameManager lists, and the second links connectable objects by ID.
 * Saving walks the game zone's children, maps each back to a LevelObject by prefab name, and sends
 * the result to the server, which updates the version buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelBuilder : MonoBehaviour
{
    [SerializeField]
    private bool _isEditorMode;
    [SerializeField]
    private Transform _gameZone;
    [SerializeField]
    private GameManager _gameManager;
    [SerializeField]
    private LevelObject[] _levelObjects;
    /// <summary>
    /// This field is static, so the snapshot from SaveLevelData outlives a scene reload and is what
    /// Start passes to LoadLevelData when IsReload is true.
    /// </summary>
    private static LevelData _levelData;

    public int levelNumber;
    [SerializeField]
    private CameraMovement _camerMovement;
    [SerializeField]
    private Sprite[] _levelBackGrounds;
    [SerializeField]
    private SpriteRenderer levelBackGround;

    /// <summary>
    /// Holds the version being edited. Together with _maxVersion it decides which editor buttons
    /// UpdateEditorButtons shows.
    /// </summary>
    private long _version;

    private long _maxVersion;

    private bool _isSaving;

    /// <summary>
    /// When true, Start rebuilds the level from the static snapshot instead of loading it from
    /// Resources or the server.
    /// </summary>
    public static bool IsReload { get; set; }

    private void Start()
    {
        levelNumber = ScenesManager.CurrentLevel;
        _version = ScenesManager.CurrentLevelVersion;
        _gameZone = GameObject.Find("GameZone").transform;
        _gameManager = GameObject.Find("UI Root").GetComponent<GameManager>();
        var isEditMode = false;
        if (IsReload)
        {
            LoadLevelData(_levelData);
        }
        else if (GameManager.IsEditorMode || isEditMode)
        {
            _levelData = null;
            // _levelData is cleared first, so the LoadLevel coroutine below waits for this
            // callback instead of reusing an older snapshot.
            LevelsDataManager.LoadFromServer(levelNumber, _version,
                (t, version, maxVersion) =>
                {
                    _levelData = t;
                    _version = version;
                    _maxVersion = maxVersion;
                    UpdateEditorButtons();
                });

            // Polls once per frame until the server callback sets _levelData, then builds the
            // level.
            StartCoroutine(LoadLevel());
        }
        else
        {

            _levelData = LevelsDataManager.LoadFromResources(levelNumber);
            LoadLevel(_levelData);
        }

        // Background depends on the level range. Levels up to 12 use sprite 1 and levels 13 to 24
        // use sprite 2; for example, level 13 gets sprite 2 and level 25 gets sprite 0.
        if (levelNumber <= 12)
        {
            levelBackGround.sprite = _levelBackGrounds[1];
        }
        else if (levelNumber <= 24)
        {
            levelBackGround.sprite = _levelBackGrounds[2];
        }
        else
        {
            levelBackGround.sprite = _levelBackGrounds[0];
        }
    }

    public void Rollback()
    {
        // Reloads the level at the previous version. The rollback button is shown only while
        // _version is above 0.
        ScenesManager.LoadLevel(levelNumber, _version - 1);
    }

    public void NextLevel()
    {
        // Reloads the level at the next version. The next button is shown only while _version is
        // below _maxVersion.
        ScenesManager.LoadLevel(levelNumber, _version + 1);
    }

    private IEnumerator SyncLevel()
    {
        while (true)
        {
            while (_levelData == null)
            {
                yield return null;
            }

            SaveLevel();

            yield return new WaitForSecondsRealtime(1f);
        }
    }

    private IEnumerator LoadLevel()
    {
        while (_levelData == null)
        {
            yield return null;
        }

        LoadLevel(_levelData);
        yield return null;
    }

    private void SaveLevel()
    {
        if (_isSaving || GameManager.IsGameStarted)
            return;


        _isSaving = true;
        LevelsDataManager.SaveLevelDataToServer(_levelData, levelNumber,
            d =>
            {
                _levelData = null;
            });
    }

    public void LoadLevel(LevelData levelData)
    {
        // The level config supplies the IDs of bonuses already activated. First throws if no
        // config has this level number.
        var levelConfig = StorageManager.Levels.Items.First(l => l.LevelNumber == levelNumber);
        var objects = new List<BaseObject>();
        // First pass: create every object before any connection is made, so the second pass can
        // find both ends of each link by ID.
        foreach (var levelDataObject in levelData.LevelObjects)
        {
            var levelObject = GetObjectByKey(levelDataObject.ObjectKey);
            // A key that matches no LevelObject is skipped and produces no object.
            if (levelObject == null) continue;

            var newObject = Instantiate(levelObject.ObjectPrefab, levelDataObject.Position, Quaternion.identity);
            newObject.transform.SetParent(_gameZone, true);
            // SetParent keeps the world scale, so this multiply sets the world scale to the prefab
            // scale times the zone scale. For example, with a zone at 0.5, the local scale becomes
            // 2 after parenting, then 1 after the multiply, so the world scale is 0.5.
            newObject.transform.localScale *= _gameZone.localScale.x;
            var baseObj = newObject.GetComponent<BaseObject>();

            baseObj.SetRotation(levelDataObject.Rotation);
            baseObj.ObjectID = levelDataObject.ObjectID;
            // Loaded objects can be dragged only in editor mode.
            baseObj.IsDraggable = GameManager.IsEditorMode;
            baseObj.isHintObject = levelDataObject.IsCartObject;
            // In play mode, hint objects are hidden and held in GameManager.HintObjects.
            if (baseObj.isHintObject && !GameManager.IsEditorMode)
            {
                GameManager.Instance.HintObjects.Add(baseObj);
                baseObj.gameObject.SetActive(false);
            }

            if (baseObj.IsStatic && !GameManager.IsEditorMode)
            {
                baseObj.gameObject.isStatic = true;
            }

            objects.Add(baseObj);


            if (levelObject.IsGoal)
            {
                _gameManager.GoalObjects.Add(baseObj);
            }

            if (levelObject.IsFile)
            {
                _gameManager.FileObjects.Add(baseObj);
            }

            // A bonus whose ID is listed in ActivatedBonusesIds is shown without its crystal. The
            // cast requires every bonus object to be a FlaskObject.
            if (levelObject.IsBonus)
            {
                if (levelConfig.ActivatedBonusesIds != null &&
                    levelConfig.ActivatedBonusesIds.Any(id => id.Equals(baseObj.ObjectID)))
                {
                    var flask = (FlaskObject) baseObj;
                    flask.Crystal.SetActive(false);
                }
                _gameManager.BonusObjects.Add(baseObj);
            }
        }

        // Second pass: each record with a ConnectedObjectID links its object to the target. In
        // play mode, links that touch a hint object are skipped, which leaves the hidden objects
        // unconnected.
        foreach (var levelObjectData in levelData.LevelObjects)
        {
            //If object is connectable and connected object ID is defined, connect it
            if (!string.IsNullOrEmpty(levelObjectData.ConnectedObjectID))
            {
                // Both IDs must belong to objects created in the first pass, or First throws.
                var objectFrom = objects.First(o => o.ObjectID == levelObjectData.ObjectID);
                var objectTo = objects.First(o => o.ObjectID == levelObjectData.ConnectedObjectID);
                if((objectFrom.isHintObject || objectTo.isHintObject) && !GameManager.IsEditorMode)
                {
                    continue;
                }
                ((IConnectableObject) objectFrom).ConnectOnStart(objectTo.gameObject);
            }
        }

        _gameManager.MaxGameTime = levelData.LevelTime;

        if (!GameManager.IsEditorMode)
        {
            // Play mode builds a new toolbox array with one slot per cart entry. A slot whose key
            // matches no LevelObject stays null.
            _gameManager.ToolboxItems = new ToolboxItem[levelData.CartObjects.Count];
            for (int i = 0; i < levelData.CartObjects.Count; i++)
            {
                var levelObject = GetObjectByKey(levelData.CartObjects[i].ObjectKey);
                if (levelObject != null)
                {
                    var toolboxItem = new ToolboxItem();
                    toolboxItem.Count = levelData.CartObjects[i].Amount;
                    toolboxItem.ItemPerfab = levelObject.ToolboxPrefab;
                    _gameManager.ToolboxItems[i] = toolboxItem;
                }
            }
        }
        else
        {
            // In the editor the existing toolbox items are kept. Only the counts of items whose
            // prefab name matches the cart entry's toolbox prefab are overwritten.
            for (int i = 0; i < levelData.CartObjects.Count; i++)
            {
                var levelObject = GetObjectByKey(levelData.CartObjects[i].ObjectKey);
                if (levelObject != null)
                {
                    var toolboxItem = GetToolboxItemByName(levelObject.ToolboxPrefab.name);
                    if (toolboxItem != null)
                    {
                        toolboxItem.Count = levelData.CartObjects[i].Amount;
                    }
                }
            }
        }

        // Runs after all counts are set, so the toolbox reflects the loaded cart.
        _gameManager.FillToolbox();

        _camerMovement.SetCameraSize();
    }

    private IEnumerator TryFixPhysics()
    {
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForFixedUpdate();
        _gameManager.StartGame();
        yield return new WaitForSeconds(0.1f);
        _gameManager.StopGame();
    }

    public void SaveLevelClick()
    {
        if (!GameManager.IsGameStarted)
        {
            // When no game is running, the level is saved right away.
            SaveLevel(this.levelNumber);
            return;
        }
        // A running game is stopped first, and the snapshot is taken 0.3 seconds later, so
        // positions are read after the stop rather than in the same frame.
        _gameManager.StopGame();
        StartCoroutine(SaveWithDelay(this.levelNumber));
    }

    private IEnumerator SaveWithDelay(int levelNumber)
    {
        yield return new WaitForSeconds(0.3f);
        SaveLevel(levelNumber);
    }

    private void SaveLevel(int levelNumber)
    {
        LevelData levelData = new LevelData
        {
            CartObjects = new List<CartDataObject>(),
            LevelObjects = new List<LevelDataObject>()
        };
        // Visits only direct children of the game zone. Children whose name matches no prefab are
        // left out of the saved data.
        foreach (Transform go in _gameZone)
        {
            LevelDataObject levelObjectData = new LevelDataObject();
            var objectName = go.name;
            // Reduces the object name to the prefab name: "Box (Clone)" splits to "Box", and
            // "Box(Clone)" loses its suffix to become "Box". GetObjectByName then compares the
            // names case-insensitively.
            if (go.name.Contains(" "))
            {
                var nameParts = go.name.Split(' ');
                objectName = nameParts[0];
            }
            var levelObject = GetObjectByName(objectName.Replace("(Clone)", string.Empty));


            if (levelObject != null)
            {
                var baseObj = go.GetComponent<BaseObject>();
                levelObjectData.ConnectedObjectID = null;
                if (baseObj is IConnectableObject)
                {
                    levelObjectData.ConnectedObjectID = ((IConnectableObject)baseObj).GetConnectedObjectID();
                }
                levelObjectData.ObjectID = baseObj.ObjectID;
                levelObjectData.ObjectKey = levelObject.Key;
                levelObjectData.Position = go.position;
                levelObjectData.Rotation = baseObj.GetRotation();
                levelObjectData.IsCartObject = baseObj.isHintObject;

                levelData.LevelObjects.Add(levelObjectData);
            }
        }

        var levelTime = 0;
        // Timer text that is not a whole number saves as 0.
        int.TryParse(_gameManager.TimerInput.value, out levelTime);
        levelData.LevelTime = levelTime;

        foreach (var toolboxItem in _gameManager.ToolboxItems)
        {
            var cartObject = new CartDataObject();
            // Each toolbox item maps back to the LevelObject whose ToolboxPrefab has the same
            // name, which gives the cart key and amount.
            cartObject.ObjectKey = GetToolboxByName(toolboxItem.ItemPerfab.name).Key;
            cartObject.Amount = toolboxItem.Count;
            levelData.CartObjects.Add(cartObject);
        }

        // The server reply carries the new version and maximum version, and these refresh the
        // editor buttons.
        LevelsDataManager.SaveLevelDataToServer(levelData, levelNumber, data =>
        {
            _version = data.version;
            _maxVersion = data.maxVersion;
            UpdateEditorButtons();
        });
    }

    /// <summary>
    /// Takes the scene snapshot used for IsReload. It walks the scene like SaveLevel, but also
    /// records ToolboxItem and the draggable flag. It skips the time and cart, and stores the
    /// result in the static _levelData instead of sending it.
    /// </summary>
    public LevelData SaveLevelData()
    {
        LevelData levelData = new LevelData
        {
            CartObjects = new List<CartDataObject>(),
            LevelObjects = new List<LevelDataObject>()
        };
        foreach (Transform go in _gameZone)
        {
            LevelDataObject levelObjectData = new LevelDataObject();
            var objectName = go.name;
            if (go.name.Contains(" "))
            {
                var nameParts = go.name.Split(' ');
                objectName = nameParts[0];
            }
            var levelObject = GetObjectByName(objectName.Replace("(Clone)", string.Empty));


            if (levelObject != null)
            {
                var baseObj = go.GetComponent<BaseObject>();
                levelObjectData.ConnectedObjectID = null;
                if (baseObj is IConnectableObject)
                {
                    levelObjectData.ConnectedObjectID = ((IConnectableObject)baseObj).GetConnectedObjectID();
                }
                levelObjectData.ObjectID = baseObj.ObjectID;
                levelObjectData.ToolboxItem = baseObj.ToolBoxItem;
                levelObjectData.ObjectKey = levelObject.Key;
                levelObjectData.Position = go.position;
                levelObjectData.Rotation = baseObj.GetRotation();
                levelObjectData.IsCartObject = baseObj.isHintObject;
                levelObjectData.IsInterctable = baseObj.IsDraggable;

                levelData.LevelObjects.Add(levelObjectData);
            }
        }

        _levelData = levelData;
        return levelData;
    }

    public void LoadLevelData(LevelData levelData)
    {
        // Starts with fresh lists, so objects from before the reload are not counted twice.
        _gameManager.GoalObjects = new List<BaseObject>();
        _gameManager.FileObjects = new List<BaseObject>();
        _gameManager.BonusObjects = new List<BaseObject>();
        var levelConfig = StorageManager.Levels.Items.First(l => l.LevelNumber == levelNumber);
        var objects = new List<BaseObject>();
        foreach (var levelDataObject in levelData.LevelObjects)
        {
            var levelObject = GetObjectByKey(levelDataObject.ObjectKey);
            if (levelObject == null) continue;

            var newObject = Instantiate(levelObject.ObjectPrefab, levelDataObject.Position, Quaternion.identity);
            newObject.transform.SetParent(_gameZone, true);
            newObject.transform.localScale *= _gameZone.localScale.x;
            var baseObj = newObject.GetComponent<BaseObject>();

            baseObj.SetRotation(levelDataObject.Rotation);
            baseObj.ObjectID = levelDataObject.ObjectID;
            // Unlike LoadLevel, the draggable flag comes from the snapshot and not from editor
            // mode.
            baseObj.IsDraggable = levelDataObject.IsInterctable;
            baseObj.ToolBoxItem = levelDataObject.ToolboxItem;
            baseObj.isHintObject = levelDataObject.IsCartObject;
            if (baseObj.isHintObject && !GameManager.IsEditorMode)
            {
                GameManager.Instance.HintObjects.Add(baseObj);
                baseObj.gameObject.SetActive(false);
            }

            if (baseObj.IsStatic && !GameManager.IsEditorMode)
            {
                baseObj.gameObject.isStatic = true;
            }

            objects.Add(baseObj);


            if (levelObject.IsGoal)
            {
                _gameManager.GoalObjects.Add(baseObj);
            }

            if (levelObject.IsFile)
            {
                _gameManager.FileObjects.Add(baseObj);
            }

            if (levelObject.IsBonus)
            {
                if (levelConfig.ActivatedBonusesIds != null &&
                    levelConfig.ActivatedBonusesIds.Any(id => id.Equals(baseObj.ObjectID)))
                {
                    var flask = (FlaskObject) baseObj;
                    flask.Crystal.SetActive(false);
                }
                _gameManager.BonusObjects.Add(baseObj);
            }

        }

        // Same connection pass as in LoadLevel, run after every object exists.
        foreach (var levelObjectData in levelData.LevelObjects)
        {
            //If object is connectable and connected object ID is defined, connect it
            if (!string.IsNullOrEmpty(levelObjectData.ConnectedObjectID))
            {
                var objectFrom = objects.First(o => o.ObjectID == levelObjectData.ObjectID);
                var objectTo = objects.First(o => o.ObjectID == levelObjectData.ConnectedObjectID);
                if ((objectFrom.isHintObject || objectTo.isHintObject) && !GameManager.IsEditorMode)
                {
                    continue;
                }
                ((IConnectableObject)objectFrom).ConnectOnStart(objectTo.gameObject);
            }
        }
    }

    /// <summary>
    /// Works only in editor mode. For example, version 2 of a maximum of 5 shows both buttons,
    /// while version 0 hides rollback.
    /// </summary>
    private void UpdateEditorButtons()
    {
        if(!GameManager.IsEditorMode)
        {
            return;
        }

        _gameManager.NextButton.SetActive(_version < _maxVersion);
        _gameManager.RollbackButton.SetActive(_version >0);
    }

    /// <summary>
    /// Linear, case-insensitive search in which the first match wins. Returns null when no key
    /// matches.
    /// </summary>
    private LevelObject GetObjectByKey(string key)
    {
        foreach (var levelObject in _levelObjects)
        {
            if (levelObject.Key.Equals(key, StringComparison.InvariantCultureIgnoreCase))
                return levelObject;
        }
        return null;
    }

    /// <summary>
    /// Same search over prefab names; the save code uses it to turn scene objects back into keys.
    /// </summary>
    private LevelObject GetObjectByName(string name)
    {
        foreach (var levelObject in _levelObjects)
        {
            if (levelObject.ObjectPrefab.name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                return levelObject;
        }
        return null;
    }

    private LevelObject GetToolboxByName(string name)
    {
        foreach (var levelObject in _levelObjects)
        {
            if (levelObject.ToolboxPrefab.name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                return levelObject;
        }
        return null;
    }

    /// <summary>
    /// Searches the current toolbox items by prefab name, case-insensitively, and returns null when
    /// none matches.
    /// </summary>
    private ToolboxItem GetToolboxItemByName(string name)
    {
        foreach (var toolboxItem in _gameManager.ToolboxItems)
        {
            if (toolboxItem.ItemPerfab.name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                return toolboxItem;
        }
        return null;
    }
}

/// <summary>
/// Serializable data of an object placed on a level
/// Links the object's prefab key with its ID
/// </summary>
[Serializable]
public class LevelDataObject
{
    /// <summary>
    /// Matched against LevelObject.Key on load to pick the prefab.
    /// </summary>
    public string ObjectKey;
    public Vector3 Position;
    public Vector3 Rotation;
    /// <summary>
    /// Other records refer to this object by this ID through ConnectedObjectID.
    /// </summary>
    public string ObjectID;
    public string ConnectedObjectID;
    /// <summary>
    /// Restored into BaseObject.isHintObject on load.
    /// </summary>
    public bool IsCartObject;
    public bool IsInterctable;
    public ToolBoxItem ToolboxItem;
}

[Serializable]
public class CartDataObject
{
    public string ObjectKey;
    /// <summary>
    /// How many of this item the toolbox offers in play mode.
    /// </summary>
    public int Amount;
}


/// <summary>
/// Class to store level data on disk
/// </summary>
[Serializable]
public class LevelData
{
    /// <summary>
    /// Read from the timer input when saving, and given to GameManager.MaxGameTime when loading.
    /// </summary>
    public int LevelTime;
    public string GoalText;
    public List<LevelDataObject> LevelObjects;
    public List<CartDataObject> CartObjects;
}
