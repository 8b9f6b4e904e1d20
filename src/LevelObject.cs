using System;
using UnityEngine;

/// <summary>
/// One kind of level object for LevelBuilder: the key level files use, the prefab placed on the
/// field and the one shown in the toolbox, and which goal list it joins.
/// </summary>
[Serializable]
public class LevelObject
{
    public string Key;
    public GameObject ObjectPrefab;
    public GameObject ToolboxPrefab;
    public bool IsGoal;
    public bool IsFile;
    public bool IsBonus;
}
