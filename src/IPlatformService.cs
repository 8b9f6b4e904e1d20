/*
 * Declares key/value save and load calls that report through an optional callback carrying a data
 * DTO and an optional failure callback; one load overload also takes a version.
 */
using System;
using UnityEngine;
public interface IPlatformService : IService
{
    void SaveValue(string key, string value, Action<ApplicationDataDto> callBack = null, Action failed = null);
    void LoadValue(string key, Action<ApplicationDataDto> callBack = null, Action failed = null);
    void LoadValue(string key, long version, Action<ApplicationDataDto> callBack = null, Action failed = null);
    void LoadAllValues(Action<ApplicationDataCollectionDto> callBack = null, Action failed = null);
}
