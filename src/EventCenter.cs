/*
 * Keeps a registry of handler lists keyed by string and dispatches a value to every handler
 * registered under a name. The enum overloads turn the enum into its name with ToString, so an
 * enum member and the matching string share one list. A handler that throws is logged with the
 * event name, and the loop moves on to the next handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class EventCenter<T>
{
    Dictionary<string, List<Action<T>>> _dict = new Dictionary<string, List<Action<T>>>();
    public void On(Enum name, Action<T> handler) { On(name.ToString(), handler); }
    public void On(string name, Action<T> handler)
    {
        // A handler is stored at most once per name, so registering it a second time does nothing.
        if (!_dict.TryGetValue(name, out List<Action<T>> list))
            list = _dict[name] = new List<Action<T>>();
        else if (list.Contains(handler))
            return;
        list.Add(handler);
    }
    public void Off(Enum name, Action<T> handler) { Off(name.ToString(), handler); }
    public void Off(string name, Action<T> handler)
    {
        if (!_dict.TryGetValue(name, out List<Action<T>> list)) return;
        list.Remove(handler);
        // Empty lists are removed, so a name with no handlers leaves no key behind and _Emit
        // returns early for it.
        if (list.Count == 0) _dict.Remove(name);
    }
    public void Listen(bool isOn, Enum name, Action<T> handler) { Listen(isOn, name.ToString(), handler); }
    public void Listen(bool isOn, string name, Action<T> handler)
    {
        if (isOn) On(name, handler);
        else Off(name, handler);
    }
    public void EmitQuiet(Enum name, T value = default(T)) { _Emit(name.ToString(), value, false); }
    public void EmitQuiet(string name, T value = default(T)) { _Emit(name, value, false); }
    public void Emit(Enum name, T value = default(T)) { _Emit(name.ToString(), value, true); }
    public void Emit(string name, T value = default(T)) { _Emit(name, value, true); }
    void _Emit(string name, T value, bool isLog)
    {
        if (!_dict.TryGetValue(name, out List<Action<T>> list))
            return;
        int i = 0;
        // Handlers may call On/Off during dispatch; checking the slot keeps the loop from skipping
        // or repeating a handler.
        for (; i < list.Count; )
        {
            // The handler is captured before the call so its slot can be compared with it
            // afterwards.
            var handler = list[i];
            try
            {
                handler(value);
            }
            catch (Exception e)
            {
                Debug.LogError("[EventCenter] Emit error with name : " + name);
                Debug.LogError(e);
            }
            // When the handler left slot i, the index stays put, so the item that shifted in runs
            // next.
            if (i < list.Count && list[i] == handler) i++;
        }
    }
    List<Action<T>> _GetList(string name)
    {
        _dict.TryGetValue(name, out List<Action<T>> list);
        return list;
    }
}
