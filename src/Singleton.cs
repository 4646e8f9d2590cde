/*
 * Lazily creates one instance per derived type on first access to Instance, building it through a
 * parameterless constructor, private ones included, then calling OnInit. Dispose clears the cached
 * instance, so the next access builds and initialises a new one.
 */
using UnityEngine;
using System.Reflection;

public class Singleton<T>
    where T : Singleton<T>
{
    protected static T _instance;

    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateInstance();
                _instance.OnInit();
            }

            return _instance;
        }

    }

    static T CreateInstance()
    {
        var ctors = typeof(T).GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        foreach (var ctor in ctors)
        {
            if (ctor.GetParameters().Length == 0)
            {
                return ctor.Invoke(null) as T;
            }
        }
        Debug.LogError($"[Singleton][CreateInstance] '{typeof(T).Name}' create fail. Cannot find nonparamters constructor in {ctors.Length} constructors.");
        // With no parameterless constructor the result is null, and the OnInit call in Instance
        // then throws a NullReferenceException.
        return null;
    }










    protected virtual void OnInit() { }

    public virtual void Dispose()
    {
        _instance = null;
    }
}
