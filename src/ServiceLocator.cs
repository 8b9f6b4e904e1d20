/*
 * Static front for one shared Locator that accepts only interface types, so services are stored
 * and fetched by interface.
 */
using System;

public class ServiceLocator
{
    static Locator _locator = new Locator();

    public ServiceLocator() { }

    public static void RegisterService<T>(T manager, bool single = false) where T : IService
    {
        // The check uses T as written, not the argument's runtime type.
        if (!typeof(T).IsInterface)
        {
            throw new Exception("Generic parameter should be an interface");
        }

        _locator.Register(manager, single);
    }

    public static T Get<T>() where T : IService
    {
        if (!typeof(T).IsInterface)
        {
            throw new Exception("Generic parameter should be an interface");
        }

        return _locator.Resolve<T>();
    }
}
