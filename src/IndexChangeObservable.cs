/*
 * Keeps an ordered list of handlers that take an index, a new value and an old value, and calls
 * them in turn when a subclass reports a change. Subscribing the same handler again has no effect,
 * and OnAndInit also lets the subclass replay its current state to that one handler. An exception
 * from a handler is logged and the remaining handlers still run.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public abstract class IndexChangeObservable<T> : IIndexChangeObservable<T>
{
    public string name;




    /// <summary>
    /// Handlers in subscription order; Emit walks it by index so handlers may add or remove entries
    /// while being called.
    /// </summary>
    protected List<Action<int, T, T>> _list = new List<Action<int, T, T>>();












    /// <summary>
    /// A handler already in the list is not added again, so it runs once per Emit.
    /// </summary>
    public void On(Action<int, T, T> handler)
    {
        if (_list.Contains(handler) == true)
        {
            return;
        }
        _list.Add(handler);
    }

    public void OnAndInit(Action<int, T, T> handler)
    {
        On(handler);
        _Init(handler);
    }

    protected abstract void _Init(Action<int, T, T> handler);



    public void Off(Action<int, T, T> handler)
    {
        _list.Remove(handler);
    }






    public void Listen(bool isOn, Action<int, T, T> handler)
    {
        if (isOn == true)
        {
            On(handler);
        }
        else
        {
            Off(handler);
        }
    }

    public void ListenAndInit(bool isOn, Action<int, T, T> handler)
    {
        if (isOn == true)
        {
            OnAndInit(handler);
        }
        else
        {
            Off(handler);
        }
    }




    /// <summary>
    /// Arguments are index, new value, old value; the log message prints them in the order old
    /// -&gt; new.
    /// </summary>
    protected void Emit(int index, T value1, T value2)
    {
        if (_list.Count == 0)
        {
            return;
        }
        int i = 0;
        while (i < _list.Count)
        {
            var handler = _list[i];
            try
            {
                handler.Invoke(index, value1, value2);
            }
            catch (Exception e)
            {
                Debug.LogError($"[ObservableArray] Emit error with name : {name}, {index} : {value2} -> {value1}");
                Debug.LogError(e);
            }

            // The index moves on only while the handler is still in its slot; a handler that removes
            // itself lets the next one slide into its slot and still run, and one it adds runs last.
            if (i < _list.Count && _list[i] == handler)
            {
                i++;
            }
        }
    }
}
