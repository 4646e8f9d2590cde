/*
 * Growable list observable sharing IndexChangeObservable's handlers: Set, Add and Pop each emit
 * index, new value and old value, with default as the old value on Add and as the new value on
 * Pop. QuiteSet writes silently and _Init replays every element.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public class ObservableList<T> : IndexChangeObservable<T> ,IObservableList<T>
{
    protected List<T> _values;













    public ObservableList(string name) : this()
    {
        this.name = name;
    }

    public ObservableList()
    {
        _values = new List<T>();
    }








    public ObservableList(List<T> data, string name) : this(data)
    {
        this.name = name;
    }

    public ObservableList(List<T> data)
    {
        // Keeps a reference to the caller's list, so changes made directly to it are not reported.
        _values = data;
    }



    public int Count
    {
        get
        {
            return _values.Count;
        }
    }

    public virtual T this[int i]
    {
        set
        {
            Set(i, value);
        }
        get
        {
            return _values[i];
        }
    }










    public virtual void Set(int i, T t)
    {
        T oldValue = _values[i];
        if (Equals(t, oldValue) == true)
        {
            return;
        }
        _values[i] = t;
        Emit(i, t, oldValue);
    }



    public virtual void QuiteSet(int i, T t)
    {
        _values[i] = t;
    }







    public virtual void Add(T value)
    {
        _values.Add(value);
        // Reports the new last index, e.g. adding to a list of 3 items emits (3, value, default).
        Emit(_values.Count - 1, value, default);
    }






    public virtual T Pop()
    {
        T p = _values[_values.Count - 1];
        _values.RemoveAt(_values.Count - 1);
        // After RemoveAt the count equals the removed index, e.g. popping from 4 items emits (3,
        // default, removed item); on an empty list the indexer throws before anything is removed.
        Emit(_values.Count, default, p);
        return p;
    }

    protected override void _Init(Action<int, T, T> handler)
    {
        for (int i = 0; i < _values.Count; i++)
        {
            var value = _values[i];
            try
            {
                handler(i, value, value);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }
}
