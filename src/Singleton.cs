/*
 * Maps each exact runtime type to the object registered last for it. GetInstance looks up the
 * requested type exactly, so an instance of a subclass is not found under its base type. It
 * returns null when nothing is registered or the object has been destroyed.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Live instances of the [Singleton] classes, registered by KLBehavior.
/// </summary>
public static class Singleton
{
    private static readonly Dictionary<Type, UnityEngine.Object> instances = new Dictionary<Type, UnityEngine.Object>();

    internal static void Register(UnityEngine.Object instance)
    {
        instances[instance.GetType()] = instance;
    }

    internal static void Unregister(UnityEngine.Object instance)
    {
        UnityEngine.Object current;
        // Removes the entry only when it is this same object, so destroying an older instance
        // leaves a newer registration in place.
        if (instances.TryGetValue(instance.GetType(), out current) && ReferenceEquals(current, instance))
        {
            instances.Remove(instance.GetType());
        }
    }

    public static T GetInstance<T>() where T : class
    {
        UnityEngine.Object instance;
        if (instances.TryGetValue(typeof(T), out instance) && instance != null)
        {
            return instance as T;
        }
        return null;
    }
}
