/*
 * Stores one object per string key and notifies per-key listeners. Set writes the value, compares
 * it with the previous one, and calls a snapshot of that key's handlers in registration order only
 * when the two differ. OnAndInit registers a handler and calls it once with the current value, so
 * one function both sets itself up and tracks later changes. Listen and ListenAndInit choose
 * between adding and removing from a flag. A handler that throws is logged, and the other handlers
 * still run; the exception never reaches the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Named values shared by key; listeners of a key get (new, old) when its value changes.
public class BlackBoard
{
    Dictionary<string, object> _values = new Dictionary<string, object>();
    Dictionary<string, List<Action<object, object>>> _handlers = new Dictionary<string, List<Action<object, object>>>();

    public void Set(string name, object value)
    {
        // 未设置过的键，旧值按 null 算
        _values.TryGetValue(name, out object old);
        // The value is stored before notifying, so a handler that calls Set again sees this value
        // as the old one.
        _values[name] = value;
        // object.Equals compares by value and accepts null. Setting 5 twice emits once, and
        // setting null on a key never set emits nothing.
        if (Equals(old, value)) return;
        Emit(name, value, old);
    }

    public void On(string name, Action<object, object> handler)
    {
        // A handler already registered for the key is not added twice, so calling On twice still
        // means one call per change. Two delegates are equal when they wrap the same method on the
        // same target.
        if (!_handlers.TryGetValue(name, out List<Action<object, object>> list))
            list = _handlers[name] = new List<Action<object, object>>();
        else if (list.Contains(handler))
            return;
        list.Add(handler);
    }

    public void OnAndInit(string name, Action<object, object> handler)
    {
        On(name, handler);
        _values.TryGetValue(name, out object value);
        try
        {
            // The current value is passed as both new and old; for a key never set, both are null.
            handler(value, value);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    public void Off(string name, Action<object, object> handler)
    {
        if (!_handlers.TryGetValue(name, out List<Action<object, object>> list)) return;
        list.Remove(handler);
        // Empty lists are dropped, so Emit returns early for keys with no listeners.
        if (list.Count == 0) _handlers.Remove(name);
    }

    public void Listen(bool isOn, string name, Action<object, object> handler)
    {
        if (isOn) On(name, handler);
        else Off(name, handler);
    }

    public void ListenAndInit(bool isOn, string name, Action<object, object> handler)
    {
        if (isOn) OnAndInit(name, handler);
        else Off(name, handler);
    }

    void Emit(string name, object nv, object ov)
    {
        if (!_handlers.TryGetValue(name, out List<Action<object, object>> list)) return;
        // 快照：处理器里增删监听不影响本轮
        var arr = list.ToArray();
        for (int i = 0; i < arr.Length; i++)
        {
            try
            {
                arr[i](nv, ov);
            }
            catch (Exception e)
            {
                Debug.LogError($"[BlackBoard] Emit error with name : {name}, {ov} -> {nv}");
                Debug.LogError(e);
            }
        }
    }
}
