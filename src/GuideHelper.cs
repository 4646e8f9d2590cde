/*
 * Lifts UI objects above others by adding a Canvas with override sorting, plus an optional
 * GraphicRaycaster so they take pointer input, and can strip those components again. Instance
 * methods offset a per-helper baseOrder and keep their own list. Static methods take an explicit
 * order and either append to a caller's list or record nothing. ClearAllCanvas can only remove
 * components that were recorded in a list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GuideHelper
{
    /// <summary>
    /// Sorting order used by the instance overloads, with exOrder added to it: an exOrder of 3
    /// gives 503 with the default.
    /// </summary>
    public int baseOrder = 500;

    private List<Component> addedComps = new List<Component>();

    /// <summary>
    /// Instance overloads record added components in addedComps so ClearAllCanvas can remove them.
    /// </summary>
    public void AddCanvas(GameObject go)
    {
        AddCanvas(go, baseOrder, addedComps);
    }

    public void AddCanvas(Component cpm)
    {
        AddCanvas(cpm.gameObject, baseOrder, addedComps);
    }

    public void AddCanvas(GameObject go, int exOrder)
    {
        AddCanvas(go, baseOrder + exOrder, addedComps);
    }

    public void AddCanvas(Component cpm, int exOrder)
    {
        AddCanvas(cpm.gameObject, baseOrder + exOrder, addedComps);
    }


    public void ClearAllCanvas()
    {
        ClearAllCanvas(addedComps);
    }

    public static void AddCanvas(Component cpm, int order, List<Component> cpms, bool addRaycaster = true)
    {
        AddCanvas(cpm.gameObject, order, cpms, addRaycaster);
    }

    public static void AddCanvas(GameObject go, int order, List<Component> cpms, bool addRaycaster = true)
    {
        // The object is activated while its components are added and set, then its own active flag
        // is restored, so an inactive object stays inactive.
        bool _oriActive = go.activeSelf;
        go.SetActive(true);
        Canvas canvas = go.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = order;
        cpms.Add(canvas);
        if (addRaycaster)
        {
            GraphicRaycaster ray = go.AddComponent<GraphicRaycaster>();
            ray.ignoreReversedGraphics = true;
            cpms.Add(ray);
        }
        go.SetActive(_oriActive);
    }

    public static void AddCanvas(Component cpm, int order, bool addRaycaster = true)
    {
        AddCanvas(cpm.gameObject, order, addRaycaster);
    }

    public static void AddCanvas(GameObject go, int order, bool addRaycaster = true)
    {
        bool _oriActive = go.activeSelf;
        go.SetActive(true);
        Canvas canvas = go.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = order;
        if (addRaycaster)
        {
            GraphicRaycaster ray = go.AddComponent<GraphicRaycaster>();
            ray.ignoreReversedGraphics = true;
        }
        go.SetActive(_oriActive);
    }

    public static void ClearAllCanvas(List<Component> cpms)
    {
        // Walks backwards, so each raycaster is destroyed before the canvas added just ahead of
        // it. Clearing the list afterwards means a second call loops over nothing.
        for(int i = cpms.Count - 1; i >= 0; --i)
        {
            Object.Destroy(cpms[i]);
        }
        cpms.Clear();
    }
}
