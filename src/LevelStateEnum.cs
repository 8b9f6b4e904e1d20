/*
 * Lists a level's progress states: locked, current or completed.
 */
using UnityEngine;

public enum LevelStateEnum
{
    Locked,
    Current,
    Completed,
}
