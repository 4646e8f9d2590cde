using UnityEngine;


/// <summary>
/// Pool for components that implement IRecycable; each recycled item gets its own OnRecycle call
/// before it is stored. Constructors differ only in how the root is chosen and in the initial
/// count.
/// </summary>
public class ComponentPoolR<T> : ComponentPool<T> where T : Component, IRecycable
{
    #region Constructor

    /// <param name="count"> init count </param>

    /// <param name="cpm"> component or prefab </param>
    /// <param name="parent"> new root`s parent </param>
    /// <param name="name"> new root`s name </param>
    public ComponentPoolR(int count, T cpm, Transform parent, string name)
    {
        // A new root object is created under the given parent with the given name; the prefab is
        // taken from the component's GameObject.
        CtorWithNewRoot(count, cpm.gameObject, parent, name, false);
    }

    /// <param name="cpm"> component or prefab </param>
    /// <param name="parent"> new root`s parent </param>
    /// <param name="name"> new root`s name </param>
    /// <param name="isUI"> do a extra operation for UI </param>
    public ComponentPoolR(int count, T cpm, Transform parent, string name, bool isUI)
    {
        CtorWithNewRoot(count, cpm.gameObject, parent, name, isUI);
    }

    /// <param name="count"> init count </param>

    /// <param name="pfb"> component or prefab </param>
    /// <param name="parent"> new root`s parent </param>
    /// <param name="name"> new root`s name </param>
    public ComponentPoolR(int count, GameObject pfb, Transform parent, string name)
    {
        CtorWithNewRoot(count, pfb, parent, name, false);
    }

    /// <param name="pfb"> component or prefab </param>
    /// <param name="parent"> new root`s parent </param>
    /// <param name="name"> new root`s name </param>
    /// <param name="isUI"> do a extra operation for UI </param>
    public ComponentPoolR(int count, GameObject pfb, Transform parent, string name, bool isUI)
    {
        CtorWithNewRoot(count, pfb, parent, name, isUI);
    }




    /// <param name="count"> init count </param>

    /// <param name="cpm"> component or prefab </param>
    /// <param name="root"> existing root </param>
    public ComponentPoolR(int count, T cpm, Transform root)
    {
        // Uses the given transform as the root as it is, with no new object created.
        CtorWithRoot(count, cpm.gameObject, root, false);
    }

    /// <param name="cpm"> component or prefab </param>
    /// <param name="root"> existing root </param>
    /// <param name="isUI"> do a extra operation for UI </param>
    public ComponentPoolR(int count, T cpm, Transform root, bool isUI)
    {
        CtorWithRoot(count, cpm.gameObject, root, isUI);
    }

    /// <param name="count"> init count </param>

    /// <param name="pfb"> component or prefab </param>
    /// <param name="root"> existing root </param>
    public ComponentPoolR(int count, GameObject pfb, Transform root)
    {
        CtorWithRoot(count, pfb, root, false);
    }

    /// <param name="pfb"> component or prefab </param>
    /// <param name="root"> existing root </param>
    /// <param name="isUI"> do a extra operation for UI </param>
    public ComponentPoolR(int count, GameObject pfb, Transform root, bool isUI)
    {
        CtorWithRoot(count, pfb, root, isUI);
    }




    /// <param name="count"> init count </param>

    /// <param name="cpm"> component or prefab, root as it's parent </param>
    public ComponentPoolR(int count, T cpm)
    {
        // The component's current parent becomes the root, so a scene template pools its copies
        // beside itself.
        CtorWithRoot(count, cpm.gameObject, cpm.transform.parent, false);
    }

    /// <param name="cpm"> component or prefab, root as it's parent </param>
    /// <param name="isUI"> do a extra operation for UI </param>
    public ComponentPoolR(int count, T cpm, bool isUI)
    {
        CtorWithRoot(count, cpm.gameObject, cpm.transform.parent, isUI);
    }

    /// <param name="count"> init count </param>

    /// <param name="pfb"> component or prefab, root as it's parent </param>
    public ComponentPoolR(int count, GameObject pfb)
    {
        // With a prefab asset the parent is null, so pooled objects sit at the scene top level.
        CtorWithRoot(count, pfb, pfb.transform.parent, false);
    }

    /// <param name="pfb"> component or prefab, root as it's parent </param>
    /// <param name="isUI"> do a extra operation for UI </param>
    public ComponentPoolR(int count, GameObject pfb, bool isUI)
    {
        CtorWithRoot(count, pfb, pfb.transform.parent, isUI);
    }













    /// <param name="cpm"> component or prefab </param>
    /// <param name="parent"> new root`s parent </param>
    /// <param name="name"> new root`s name </param>
    public ComponentPoolR(T cpm, Transform parent, string name)
    {
        // Count zero means nothing is created up front; items are made only on demand.
        CtorWithNewRoot(0, cpm.gameObject, parent, name, false);
    }

    /// <param name="cpm"> component or prefab </param>
    /// <param name="parent"> new root`s parent </param>
    /// <param name="name"> new root`s name </param>
    /// <param name="isUI"> do a extra operation for UI </param>
    public ComponentPoolR(T cpm, Transform parent, string name, bool isUI)
    {
        CtorWithNewRoot(0, cpm.gameObject, parent, name, isUI);
    }

    /// <param name="pfb"> component or prefab </param>
    /// <param name="parent"> new root`s parent </param>
    /// <param name="name"> new root`s name </param>
    public ComponentPoolR(GameObject pfb, Transform parent, string name)
    {
        CtorWithNewRoot(0, pfb, parent, name, false);
    }

    /// <param name="pfb"> component or prefab </param>
    /// <param name="parent"> new root`s parent </param>
    /// <param name="name"> new root`s name </param>
    /// <param name="isUI"> do a extra operation for UI </param>
    public ComponentPoolR(GameObject pfb, Transform parent, string name, bool isUI)
    {
        CtorWithNewRoot(0, pfb, parent, name, isUI);
    }




    /// <param name="cpm"> component or prefab </param>
    /// <param name="root"> existing root </param>
    public ComponentPoolR(T cpm, Transform root)
    {
        CtorWithRoot(0, cpm.gameObject, root, false);
    }

    /// <param name="cpm"> component or prefab </param>
    /// <param name="root"> existing root </param>
    /// <param name="isUI"> do a extra operation for UI </param>
    public ComponentPoolR(T cpm, Transform root, bool isUI)
    {
        CtorWithRoot(0, cpm.gameObject, root, isUI);
    }

    /// <param name="pfb"> component or prefab </param>
    /// <param name="root"> existing root </param>
    public ComponentPoolR(GameObject pfb, Transform root)
    {
        CtorWithRoot(0, pfb, root, false);
    }

    /// <param name="pfb"> component or prefab </param>
    /// <param name="root"> existing root </param>
    /// <param name="isUI"> do a extra operation for UI </param>
    public ComponentPoolR(GameObject pfb, Transform root, bool isUI)
    {
        CtorWithRoot(0, pfb, root, isUI);
    }




    /// <param name="cpm"> component or prefab, root as it's parent </param>
    public ComponentPoolR(T cpm)
    {
        CtorWithRoot(0, cpm.gameObject, cpm.transform.parent, false);
    }

    /// <param name="cpm"> component or prefab, root as it's parent </param>
    /// <param name="isUI"> do a extra operation for UI </param>
    public ComponentPoolR(T cpm, bool isUI)
    {
        CtorWithRoot(0, cpm.gameObject, cpm.transform.parent, isUI);
    }

    /// <param name="pfb"> component or prefab, root as it's parent </param>
    public ComponentPoolR(GameObject pfb)
    {
        CtorWithRoot(0, pfb, pfb.transform.parent, false);
    }

    /// <param name="pfb"> component or prefab, root as it's parent </param>
    /// <param name="isUI"> do a extra operation for UI </param>
    public ComponentPoolR(GameObject pfb, bool isUI)
    {
        CtorWithRoot(0, pfb, pfb.transform.parent, isUI);
    }

    #endregion



    /// <summary>
    /// Prewarms the pool by creating and storing count items.
    /// </summary>
    public override void Instantiate(int count)
    {
        for(int i = 0;i < count;i++)
        {
            // Calls the base OnRecycle directly so fresh items skip IRecycable.OnRecycle; only
            // items being returned are reset.
            base.OnRecycle(OnCreate());
        }
    }

    /// <summary>
    /// The item resets itself first, then the base stores it, so any state it clears is cleared
    /// before it can be handed out again.
    /// </summary>
    protected override void OnRecycle(T t)
    {
        t.OnRecycle();
        base.OnRecycle(t);
    }
}
