/*
 * Keeps one object per type key in a dictionary and casts it back on Resolve. A later Register for
 * the same type replaces the entry, unless single is set, in which case the first entry stays.
 */
using System;
using System.Collections.Generic;

public class Locator
{
    Dictionary<object, object> _container;

    public Locator()
    {
        _container = new Dictionary<object, object>();
    }

    public void Register<T>(T service, bool single = false)
    {
        if (single && _container.ContainsKey(typeof(T)))
            return;
        // The old entry must be removed first because Dictionary.Add throws on a duplicate key.
        UnRegister(service);
        _container.Add(typeof(T), service);
    }

    public void UnRegister<T>(T service)
    {
        // The key is the static type T, so the argument only supplies T.
        if (_container.ContainsKey(typeof(T)))
            _container.Remove(typeof(T));
    }

    public T Resolve<T>()
    {
        try
        {
            return (T)_container[typeof(T)];
        }
        catch (Exception e)
        {
            throw new NotImplementedException("Service not available.");
        }
    }

    public void Reset()
    {
        _container.Clear();
    }
}
