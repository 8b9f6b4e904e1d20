using UnityEngine;
/// <summary>
/// Distinguishes success from conflict; Succes is the default value 0.
/// </summary>
public enum StatusCode
{
    Succes,
    Conflict
}
