/*
 * Pools wrapper objects around instances of one prefab. Creating one instantiates the prefab under
 * root and lets the subclass wrap its transform, getting one activates it, and recycling hides it
 * and moves it back under root.
 */
using UnityEngine;
using System;

public abstract class InfoPool<TInfo> : BasePool<TInfo> where TInfo : IPoolInfo
{
    protected GameObject pfb;



    protected Transform root;






    public InfoPool(GameObject pfb, Transform root)
    {
        this.pfb = pfb;

        this.root = root;
    }


    protected override void OnGet(TInfo info)
    {
        info.tsf.gameObject.SetActive(true);
    }

    protected override TInfo OnCreate()
    {
        var obj = UnityEngine.Object.Instantiate(pfb);

        obj.transform.SetParent(root);

        return CreateInfo(obj.transform);
    }

    protected abstract TInfo CreateInfo(Transform tsf);

    protected override void OnRecycle(TInfo info)
    {
        base.OnRecycle(info);

        info.tsf.gameObject.SetActive(false);

        info.tsf.SetParent(root);
    }
}
