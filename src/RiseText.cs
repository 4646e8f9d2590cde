/*
 * Pops pooled Text items upward and returns them to the pool when the rise ends. Each Show tweens
 * the item's local Y to height over duration. The finish handler puts the item back at the local
 * origin before recycling it, so the next rise starts from there.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

class RiseText
{
    public float height;
    public float duration;

    ComponentPool<Text> pool;

    public RiseText(Text toaseItemPfb)
    {
        pool = new ComponentPool<Text>(5, toaseItemPfb.gameObject, toaseItemPfb.transform.parent, true);
    }

    public RiseText(Text toaseItemPfb, float duration, float height) : this(toaseItemPfb, duration)
    {
        this.height = height;
    }

    public RiseText(Text toaseItemPfb, float duration) : this(toaseItemPfb)
    {
        this.duration = duration;
    }

    public virtual Text Show()
    {
        var item = pool.Get();
        item.transform.DOLocalMoveY(height, duration).onComplete = () => OnMoveEnd(item);
        return item;
    }

    public virtual Text Show(string msg)
    {
        var item = pool.Get();
        item.text = msg;
        item.transform.DOLocalMoveY(height, duration).onComplete = () => OnMoveEnd(item);
        return item;
    }

    protected virtual void OnMoveEnd(Text item)
    {
        item.transform.localPosition = Vector3.zero;
        pool.Recycle(item);
    }
}
