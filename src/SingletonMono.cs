/*
 * Lazily provides one component per derived type on the persistent object from DDOL: an existing
 * component is reused, otherwise one is added, and OnInit runs each time the cache is filled.
 * Dispose destroys the component and clears the cache.
 */
using UnityEngine;

public class SingletonMono<T> : MonoBehaviour
    where T : SingletonMono<T>
{
    protected static GameObject ddol;

    protected static T _instance;

    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    public static T Instance
    {
        get
        {
            // Unity's == treats a destroyed component as null, so it is looked up again.
            if (_instance == null)
            {
                if (ddol == null)
                {
                    ddol = DDOL.Instance.go;
                }
                _instance = ddol.GetComponent<T>();
                if (_instance == null)
                {
                    _instance = ddol.AddComponent<T>();
                }

                _instance.OnInit();
            }

            return _instance;
        }

    }






    protected virtual void OnInit() { }

    public virtual void Dispose()
    {
        Destroy(_instance);
        _instance = null;
    }
}
