/*
 * Ties an observable value to a local-storage entry that each subclass creates for its type. The
 * constructor loads the stored value, Set writes through to storage after the base update, and
 * Reload copies the stored value back through Value. The bool, int, float, string and enum
 * subclasses differ only in the storage class they create and their default.
 */
using System;
using UnityEngine;

public abstract class ObservableLS<T> : Observable<T>, IObservableLS<T>
{
    protected ILocalStorage<T> _ls;

    public ObservableLS(string name, T defaultValue) : base(name, defaultValue)
    {
        _ls = CreateLS(name, defaultValue);
        // Writes _value directly, so loading the stored value over the default notifies no
        // handler.
        _value = _ls.Value;
    }

    protected abstract ILocalStorage<T> CreateLS(string name, T defaultValue);

    public override void Set(T value)
    {
        base.Set(value);
        _ls.Set(value);
    }

    public void Save()
    {
        // Writes storage's own current value back to it; the observable's value is not used here.
        _ls.Set(_ls.Get());
    }

    public void Reload()
    {
        _ls.Reload();
        // Goes through the Value property, unlike the constructor, which writes _value directly.
        Value = _ls.Value;
    }

    public void Reset()
    {
        // Reset and Clear act on storage only; the observable's value stays as it was until
        // Reload.
        _ls.Reset();
    }

    public void Clear()
    {
        _ls.Clear();
    }
}




public class ObservableLSBool : ObservableLS<bool>
{
    public ObservableLSBool(string name) : this(name, false)
    {

    }

    public ObservableLSBool(string name, bool defaultValue) : base(name, defaultValue)
    {
    }

    protected override ILocalStorage<bool> CreateLS(string name, bool defaultValue)
    {
        return new LocalStorageBool(name, defaultValue);
    }
}


public class ObservableLSInt : ObservableLS<int>
{
    public ObservableLSInt(string name) : this(name, 0)
    {

    }

    public ObservableLSInt(string name, int defaultValue) : base(name, defaultValue)
    {
    }

    protected override ILocalStorage<int> CreateLS(string name, int defaultValue)
    {
        return new LocalStorageInt(name, defaultValue);
    }
}


public class ObservableLSFloat : ObservableLS<float>
{
    public ObservableLSFloat(string name) : this(name, 0)
    {

    }

    public ObservableLSFloat(string name, float defaultValue) : base(name, defaultValue)
    {
    }

    protected override ILocalStorage<float> CreateLS(string name, float defaultValue)
    {
        return new LocalStorageFloat(name, defaultValue);
    }
}


public class ObservableLSString : ObservableLS<string>
{
    public ObservableLSString(string name) : this(name, "")
    {

    }

    public ObservableLSString(string name, string defaultValue) : base(name, defaultValue)
    {
    }

    protected override ILocalStorage<string> CreateLS(string name, string defaultValue)
    {
        return new LocalStorageString(name, defaultValue);
    }
}






public class ObservableLSEnum<E> : ObservableLS<E> where E : Enum
{
    /// <summary>
    /// default(E) is the enum's zero value, which may match no declared member.
    /// </summary>
    public ObservableLSEnum(string name) : this(name, default(E))
    {

    }

    public ObservableLSEnum(string name, E defaultValue) : base(name, defaultValue)
    {
    }

    protected override ILocalStorage<E> CreateLS(string name, E defaultValue)
    {
        return new LocalStorageEnum<E>(name, defaultValue);
    }
}
