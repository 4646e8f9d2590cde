/*
 * Object pools that hand out items from a stack of idle ones and track the items handed out in a
 * list. The plain pool yields default(T) when it is empty. BasePool adds create, get and recycle
 * hooks, and the Unity pools use them to clone a prefab under a root transform, activating items
 * on Get and deactivating and reparenting them on recycle. RecycleAll moves every in-use item back
 * at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class ObjectPool<T> : IObjectPool<T>, IRecycleAll
{
    protected List<T> use = new List<T>();
    protected Stack<T> unuse = new Stack<T>();
    public virtual T Get()
    {
        T t;
        // An empty pool gives default(T), which is null for reference types, and that value is
        // still added to the in-use list.
        if (unuse.Count == 0) t = default(T);
        else t = unuse.Pop();
        use.Add(t);
        return t;
    }
    public virtual void Recycle(T t)
    {
        use.Remove(t);
        unuse.Push(t);
    }
    public virtual void RecycleAll()
    {
        // Items are pushed in list order, so the last one in the list is the first one Get returns
        // again.
        for (int i = 0, len = use.Count; i < len; i++)
            unuse.Push(use[i]);
        use.Clear();
    }
}
public class BasePool<T> : ObjectPool<T>
{
    public virtual void Instantiate(int count)
    {
        // Prewarming creates count items and sends each one through OnRecycle, so they start idle
        // exactly like returned items.
        for (int i = 0; i < count; i++)
            OnRecycle(OnCreate());
    }
    public override T Get()
    {
        T t;
        // When no idle item exists, OnCreate builds a new one. OnGet runs for both new and reused
        // items.
        if (unuse.Count == 0) t = OnCreate();
        else t = unuse.Pop();
        use.Add(t);
        OnGet(t);
        return t;
    }
    public override void Recycle(T t)
    {
        // An item that is already idle is ignored, so recycling it twice pushes it only once.
        if (unuse.Contains(t)) return;
        use.Remove(t);
        OnRecycle(t);
    }
    public override void RecycleAll()
    {
        // OnRecycle decides whether each item is pushed. The Unity overrides skip destroyed
        // objects, which then drop out of the pool.
        for (int i = 0, len = use.Count; i < len; i++)
            OnRecycle(use[i]);
        use.Clear();
    }
    protected virtual void OnGet(T t) { }
    protected virtual T OnCreate() { return default(T); }
    /// <summary>
    /// The default hook pushes the item onto the idle stack, and the overrides call it to keep the
    /// item available.
    /// </summary>
    protected virtual void OnRecycle(T t) { unuse.Push(t); }
}
public class UnityObjectPool<T> : BasePool<T> where T : UnityEngine.Object
{
    /// <summary>
    /// When true, new clones keep their local transform values when parented, and Get moves each
    /// item last among its siblings so it draws on top.
    /// </summary>
    public bool isUI;
    protected GameObject pfb;
    protected Transform root;
    public Transform Root { get { return root; } }
    protected void CtorWithRoot(int count, GameObject pfb, Transform root, bool isUI)
    {
        // A missing prefab leaves the pool without a root or any items.
        if (!pfb) return;
        // A template that sits under a parent is hidden so it never shows. A parentless one is set
        // active so the clones made from it start active.
        if (pfb.transform.parent != null) pfb.SetActive(false);
        else pfb.SetActive(true);
        this.isUI = isUI;
        this.pfb = pfb;
        this.root = root;
        Instantiate(count);
    }
    protected void CtorWithNewRoot(int count, GameObject pfb, Transform parent, string name, bool isUI)
    {
        if (!pfb) return;
        if (pfb.transform.parent != null) pfb.SetActive(false);
        else pfb.SetActive(true);
        this.isUI = isUI;
        this.pfb = pfb;
        // A new empty GameObject with the caller's name becomes the root and is attached under
        // parent.
        root = new GameObject(name).transform;
        root.SetParent(parent);
        Instantiate(count);
    }
}
public class GameObjectPool : UnityObjectPool<GameObject>
{
    public GameObjectPool() { }
    public GameObjectPool(int count, GameObject pfb, Transform parent, string name) { CtorWithNewRoot(count, pfb, parent, name, false); }
    public GameObjectPool(int count, GameObject pfb, Transform parent, string name, bool isUI) { CtorWithNewRoot(count, pfb, parent, name, isUI); }
    public GameObjectPool(int count, GameObject pfb, Transform root) { CtorWithRoot(count, pfb, root, false); }
    public GameObjectPool(int count, GameObject pfb, Transform root, bool isUI) { CtorWithRoot(count, pfb, root, isUI); }
    /// <summary>
    /// These overloads use the prefab's own parent as the root, so clones sit beside the template.
    /// For a parentless prefab the root is null, and clones go to the scene top level.
    /// </summary>
    public GameObjectPool(int count, GameObject pfb) { CtorWithRoot(count, pfb, pfb.transform.parent, false); }
    public GameObjectPool(int count, GameObject pfb, bool isUI) { CtorWithRoot(count, pfb, pfb.transform.parent, isUI); }
    public GameObjectPool(GameObject pfb, Transform parent, string name) { CtorWithNewRoot(0, pfb, parent, name, false); }
    public GameObjectPool(GameObject pfb, Transform parent, string name, bool isUI) { CtorWithNewRoot(0, pfb, parent, name, isUI); }
    public GameObjectPool(GameObject pfb, Transform root) { CtorWithRoot(0, pfb, root, false); }
    public GameObjectPool(GameObject pfb, Transform root, bool isUI) { CtorWithRoot(0, pfb, root, isUI); }
    public GameObjectPool(GameObject pfb) { CtorWithRoot(0, pfb, pfb.transform.parent, false); }
    public GameObjectPool(GameObject pfb, bool isUI) { CtorWithRoot(0, pfb, pfb.transform.parent, isUI); }
    protected override void OnGet(GameObject go)
    {
        go.SetActive(true);
        if (isUI) go.transform.SetAsLastSibling();
    }
    protected override GameObject OnCreate()
    {
        GameObject go = UnityEngine.Object.Instantiate(pfb);
        // UI clones keep their local layout values, because worldPositionStays is false for them.
        // Other clones keep their world position.
        go.transform.SetParent(root, !isUI);
        return go;
    }
    protected override void OnRecycle(GameObject go)
    {
        // A destroyed object is skipped and is not returned to the idle stack.
        if (!go) return;
        go.SetActive(false);
        go.transform.SetParent(root);
        base.OnRecycle(go);
    }
}
public class ComponentPool<T> : UnityObjectPool<T> where T : Component
{
    public ComponentPool() { }
    public ComponentPool(int count, T cpm, Transform parent, string name) { CtorWithNewRoot(count, cpm.gameObject, parent, name, false); }
    public ComponentPool(int count, T cpm, Transform parent, string name, bool isUI) { CtorWithNewRoot(count, cpm.gameObject, parent, name, isUI); }
    public ComponentPool(int count, GameObject pfb, Transform parent, string name) { CtorWithNewRoot(count, pfb, parent, name, false); }
    public ComponentPool(int count, GameObject pfb, Transform parent, string name, bool isUI) { CtorWithNewRoot(count, pfb, parent, name, isUI); }
    public ComponentPool(int count, T cpm, Transform root) { CtorWithRoot(count, cpm.gameObject, root, false); }
    public ComponentPool(int count, T cpm, Transform root, bool isUI) { CtorWithRoot(count, cpm.gameObject, root, isUI); }
    public ComponentPool(int count, GameObject pfb, Transform root) { CtorWithRoot(count, pfb, root, false); }
    public ComponentPool(int count, GameObject pfb, Transform root, bool isUI) { CtorWithRoot(count, pfb, root, isUI); }
    public ComponentPool(int count, T cpm) { CtorWithRoot(count, cpm.gameObject, cpm.transform.parent, false); }
    public ComponentPool(int count, T cpm, bool isUI) { CtorWithRoot(count, cpm.gameObject, cpm.transform.parent, isUI); }
    public ComponentPool(int count, GameObject pfb) { CtorWithRoot(count, pfb, pfb.transform.parent, false); }
    public ComponentPool(int count, GameObject pfb, bool isUI) { CtorWithRoot(count, pfb, pfb.transform.parent, isUI); }
    public ComponentPool(T cpm, Transform parent, string name) { CtorWithNewRoot(0, cpm.gameObject, parent, name, false); }
    public ComponentPool(T cpm, Transform parent, string name, bool isUI) { CtorWithNewRoot(0, cpm.gameObject, parent, name, isUI); }
    public ComponentPool(GameObject pfb, Transform parent, string name) { CtorWithNewRoot(0, pfb, parent, name, false); }
    public ComponentPool(GameObject pfb, Transform parent, string name, bool isUI) { CtorWithNewRoot(0, pfb, parent, name, isUI); }
    public ComponentPool(T cpm, Transform root) { CtorWithRoot(0, cpm.gameObject, root, false); }
    public ComponentPool(T cpm, Transform root, bool isUI) { CtorWithRoot(0, cpm.gameObject, root, isUI); }
    public ComponentPool(GameObject pfb, Transform root) { CtorWithRoot(0, pfb, root, false); }
    public ComponentPool(GameObject pfb, Transform root, bool isUI) { CtorWithRoot(0, pfb, root, isUI); }
    public ComponentPool(T cpm) { CtorWithRoot(0, cpm.gameObject, cpm.transform.parent, false); }
    public ComponentPool(T cpm, bool isUI) { CtorWithRoot(0, cpm.gameObject, cpm.transform.parent, isUI); }
    public ComponentPool(GameObject pfb) { CtorWithRoot(0, pfb, pfb.transform.parent, false); }
    public ComponentPool(GameObject pfb, bool isUI) { CtorWithRoot(0, pfb, pfb.transform.parent, isUI); }
    protected override void OnGet(T cpm)
    {
        cpm.gameObject.SetActive(true);
        if (isUI) cpm.transform.SetAsLastSibling();
    }
    protected override T OnCreate()
    {
        GameObject go = UnityEngine.Object.Instantiate(pfb);
        go.transform.SetParent(root, !isUI);
        // GetComponent returns null when the clone has no T, and that null is what Get hands out.
        return go.GetComponent<T>();
    }
    protected override void OnRecycle(T cpm)
    {
        if (!cpm) return;
        // Unlike GameObjectPool, the component is pushed before it is deactivated and reparented.
        // The end state is the same.
        base.OnRecycle(cpm);
        cpm.transform.gameObject.SetActive(false);
        cpm.transform.SetParent(root);
    }
}
