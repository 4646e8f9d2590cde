/*
 * Fixed-length array whose indexed writes notify the IndexChangeObservable handlers with index,
 * new value and old value, skipping writes equal to what is stored.
 */
using UnityEngine;

using System;


public class ObservableArray<T> : IndexChangeObservable<T> ,IObservableArray<T>
{
    protected T[] _values;











    public ObservableArray(int length, string name) : this(length)
    {
        this.name = name;
    }

    public ObservableArray(int length)
    {
        _values = new T[length];
    }








    public ObservableArray(T[] data, string name) : this(data)
    {
        this.name = name;
    }

    public ObservableArray(T[] data)
    {
        // Keeps a reference to the caller's array, so writes made directly to that array reach no
        // handler.
        _values = data;
    }
















    public int Length
    {
        get
        {
            return _values.Length;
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
        // Static object.Equals also handles nulls, so writing null over null emits nothing.
        if (Equals(t, oldValue) == true)
        {
            return;
        }
        _values[i] = t;
        Emit(i, t, oldValue);
    }



    /// <summary>
    /// Writes without the equality check and without notifying any handler.
    /// </summary>
    public virtual void QuiteSet(int i, T t)
    {
        _values[i] = t;
    }

    /// <summary>
    /// Replays each element with the same value as new and old, e.g. element 3 holding 5 gives
    /// handler(3, 5, 5).
    /// </summary>
    protected override void _Init(Action<int, T, T> handler)
    {
        for (int i = 0; i < _values.Length; i++)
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
