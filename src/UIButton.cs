using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

public class UIButton : Button
{
    private const string EVENT = "ON_CLICK";
    /// <summary>
    /// Shared scratch stack reused by GetUIOwner to avoid allocating per call.
    /// </summary>
    private static Stack<Transform> stack = new Stack<Transform>();

    public static EventCenter<Event> ec = new EventCenter<Event>();
    private static Action<UIButton, int> onBtnClick;
    private static Transform UIRoot;
    private static int defaultStyle;
    public static void On(Action<Event> cb)
    {
        ec.On(EVENT, cb);
    }
    public static void Off(Action<Event> cb)
    {
        ec.Off(EVENT, cb);
    }
    public static void Listen(bool isOn, Action<Event> cb)
    {
        ec.Listen(isOn, EVENT, cb);
    }
    /// <summary>
    /// Call before buttons register clicks; GetUIOwner needs UIRoot when AddClick runs.
    /// </summary>
    public static void Init(Transform UIRoot, int defaultStyle, Action<UIButton, int> onBtnClick)
    {
        UIButton.UIRoot = UIRoot;
        UIButton.onBtnClick = onBtnClick;
        UIButton.defaultStyle = defaultStyle;
    }

    private UnityAction _callback;
    private Event _e;
    private int _style;

    public void AddClick(UnityAction callback)
    {
        AddClick(callback, null, defaultStyle);
    }

    public void AddClick(UnityAction callback, int style)
    {
        AddClick(callback, null, style);
    }

    public void AddClick(UnityAction callback, object caller)
    {
        AddClick(callback, caller, defaultStyle);
    }

    public void AddClick(UnityAction callback, int style, object caller)
    {
        AddClick(callback, caller, style);
    }

    public void AddClick(UnityAction callback, object caller, int style)
    {
        // Only one callback per button; later calls are ignored until RemoveClick.
        if(_callback != null)
        {
            Debug.LogWarning("[UIButton] not support AddClick over once now.");
            return;
        }
        // The event object is built once, so the owner is fixed at registration time even if the
        // button is reparented.
        _e = new Event()
        {
            btn = this,
            caller = caller,
            uiOwner = GetUIOwner()
        };
        _style = style;
        _callback = callback;
        onClick.AddListener(OnAddClick);
    }

    public void RemoveClick()
    {
        _callback = null;
        onClick.RemoveAllListeners();
    }

    /// <summary>
    /// The argument is not used; every listener is removed.
    /// </summary>
    public void RemoveClick(UnityAction callback)
    {
        _callback = null;
        onClick.RemoveAllListeners();
    }



    /// <summary>
    /// Returns the UI that owns the button: the ancestor two levels below UIRoot (the UI manager's
    /// root, whose "UIRoot" child holds the UIs), or null when the button is not under UIRoot.
    /// </summary>
    private GameObject GetUIOwner()
    {
        if (!UIRoot) return null;

        stack.Clear();

        var transform = base.transform;

        while (true)
        {
            transform = transform.parent;
            if (!transform) return null;
            if (transform == UIRoot) break;
            stack.Push(transform);
        }

        // The stack top is the UI container directly below UIRoot; the next one is the UI. A button
        // directly under the container leaves it empty and this throws.
        stack.Pop();

        return stack.Pop().gameObject;
    }

    private void OnAddClick()
    {
        // Global listeners run before the button's own callback, then the style hook.
        ec.Emit(EVENT, _e);
        _callback?.Invoke();
        onBtnClick?.Invoke(this, _style);
    }



    /// <summary>
    /// Triggers the click handlers directly, bypassing interactable checks and the onClick event.
    /// </summary>
    public void EmulateTouch()
    {
        OnAddClick();
    }

    public class Event
    {
        public UIButton btn;
        public object caller;
        public GameObject uiOwner;
    }
}
