/*
 * Finds or creates one GameObject named "ddol", marks it to survive scene loads, and reparents
 * given objects under its transform so they persist with it.
 */
using UnityEngine;

public class DDOL : Singleton<DDOL>
{
    public GameObject go;

    public Transform root;

    /// <summary>
    /// Private, yet Singleton still reaches it through its lookup of parameterless constructors; an
    /// existing object with this name is reused before a new one is made.
    /// </summary>
    private DDOL()
    {
        go = GameObject.Find("ddol");
        if (go == null)
        {
            go = new GameObject("ddol");
        }
        root = go.transform;
        GameObject.DontDestroyOnLoad(go);
    }


    public void SetDDOL(MonoBehaviour mono)
    {
        mono.transform.SetParent(root);
    }

    public void SetDDOL(GameObject go)
    {
        go.transform.SetParent(root);
    }

    public void SetDDOL(Transform tsf)
    {
        tsf.SetParent(root);
    }
}
