/*
 * Single observable value backed by a C# event: assigning a value different from the stored one
 * stores it and calls each subscribed handler with the new and the old value. Handlers are called
 * one at a time from the invocation list, so one that throws is logged and the rest still run.
 */
using UnityEngine;

using System;

public class ObservableE<T> : IObservable<T>
{
    public string name;


    private T _value;
    public T Value
    {
        set
        {
            T oldS = _value;
            if(Equals(oldS, value) == true)
            {
                return;
            }
            _value = value;
            Emit(value, oldS);
        }
        get
        {
            return _value;
        }
    }






    private event Action<T, T> _event;








    public ObservableE(T value)
    {
        _value = value;
    }

    public ObservableE(T value, string name)
    {
        _value = value;
        this.name = name;
    }











    /// <summary>
    /// Removing before adding keeps a handler from being subscribed twice.
    /// </summary>
    public void On(Action<T, T> handler)
    {
        _event -= handler;
        _event += handler;
    }

    public void OnAndInit(Action<T, T> handler)
    {
        On(handler);
        try
        {
            // Passes the current value as both new and old so the handler can set itself up.
            handler(_value, _value);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }



    public void Off(Action<T, T> handler)
    {
        _event -= handler;
    }






    public void Listen(bool isOn, Action<T, T> handler)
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

    public void ListenAndInit(bool isOn, Action<T, T> handler)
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




    protected void Emit(T value1, T value2)
    {
        if (_event != null)
        {
            // Snapshot of the handlers at emit time; subscriptions changed during the loop take
            // effect on the next emit.
            var actions = _event.GetInvocationList();

            for (int i = 0; i < actions.Length; i++)
            {
                try
                {
                    // DynamicInvoke calls through reflection, so a handler's exception is logged
                    // wrapped in a TargetInvocationException.
                    actions[i].DynamicInvoke(new object[] { value1, value2 });
                }
                catch (Exception e)
                {
                    Debug.LogError($"[Observable] Emit error with name : {name}, {value2} -> {value1}");
                    Debug.LogError(e);
                }
            }
        }
    }
}
