using UnityEngine;
using System.Collections.Generic;

using System;

// Holds one value and notifies listeners with (new, old) when it really changes. Set is virtual so
// subclasses (ObservableLS) can mirror the value elsewhere.
public class Observable<T> : IObservable<T>
{
    public string name;

    protected T _value;
    public T Value
    {
        get { return _value; }
        set { Set(value); }
    }

    protected List<Action<T, T>> _list = new List<Action<T, T>>();

    public Observable()
    {
    }

    public Observable(string name, T defaultValue)
    {
        this.name = name;
        _value = defaultValue;
    }

    public virtual void Set(T value)
    {
        T old = _value;
        if (Equals(old, value))
        {
            return;
        }
        _value = value;
        Emit(value, old);
    }

    // 每个处理器只保留一份
    public void On(Action<T, T> handler)
    {
        if (_list.Contains(handler))
        {
            return;
        }
        _list.Add(handler);
    }

    public void OnAndInit(Action<T, T> handler)
    {
        On(handler);
        try
        {
            handler(_value, _value);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    public void Off(Action<T, T> handler)
    {
        _list.Remove(handler);
    }

    public void Listen(bool isOn, Action<T, T> handler)
    {
        if (isOn)
        {
            On(handler);
        }
        else
        {
            Off(handler);
        }
    }

    public void ListenAndInit(bool isOn, Action<T, T> handler)
    {
        if (isOn)
        {
            OnAndInit(handler);
        }
        else
        {
            Off(handler);
        }
    }

    // Handlers may add or remove handlers while being called; a throwing handler is logged and the
    // rest still run.
    protected void Emit(T value1, T value2)
    {
        int i = 0;
        while (i < _list.Count)
        {
            var handler = _list[i];
            try
            {
                handler.Invoke(value1, value2);
            }
            catch (Exception e)
            {
                Debug.LogError($"[Observable] Emit error with name : {name}, {value2} -> {value1}");
                Debug.LogError(e);
            }
            // 当前处理器还在原位才前进；被移走时停在原位，让滑进来的处理器也能执行
            if (i < _list.Count && _list[i] == handler)
            {
                i++;
            }
        }
    }
}
