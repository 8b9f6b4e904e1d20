/*
 * Maps types to Resources paths in a static dictionary shared by every caller and instantiates
 * prefabs loaded from Resources. A prefab is found either by an explicit path or by the path
 * registered for T, and the result is the new GameObject or its component of type T. A missing
 * key, a failed load or a failed cast is rethrown as NotImplementedException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ResourceLocator
{
    static Dictionary<object, string> _container = new Dictionary<object, string>();

    public ResourceLocator()
    {
    }

    public static void Register<T>(string resourcePath)
    {
        // Removing first lets a repeated Register for the same T replace the path instead of
        // throwing.
        UnRegister<T>();
        _container.Add(typeof(T), resourcePath);
    }

    public static GameObject GetInstance(string resourcePath)
    {
        try
        {
            return (GameObject)MonoBehaviour.Instantiate(Resources.Load(resourcePath));
        }
        catch (Exception e)
        {
            throw new NotImplementedException("Resource not available.");
        }
    }

    public static T GetInstance<T>(string resourcePath)
    {
        try
        {
            var obj = MonoBehaviour.Instantiate(Resources.Load(resourcePath)) as GameObject;
            // If the loaded asset is not a GameObject, obj is null here and the resulting
            // exception is rethrown below.
            return obj.GetComponent<T>();
        }
        catch (Exception e)
        {
            throw new NotImplementedException("Resource not available.");
        }
    }

    public static T GetInstance<T>()
    {
        try
        {
            var resourcePath = _container[typeof(T)];
            var resource = Resources.Load(resourcePath);
            return ((UnityEngine.GameObject)MonoBehaviour.Instantiate(resource)).GetComponent<T>();
        }
        catch (Exception e)
        {
            throw new NotImplementedException("Resource not available.");
        }
    }

    public static void UnRegister<T>()
    {
        if (_container.ContainsKey(typeof(T)))
            _container.Remove(typeof(T));
    }

    /// <summary>
    /// This is an instance method, but it clears the static map used by all callers.
    /// </summary>
    public void Reset()
    {
        _container.Clear();
    }
}
