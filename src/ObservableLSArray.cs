/// <summary>
/// Array observable whose elements are mirrored in a local-storage array: construction copies the
/// stored values into the in-memory array, and both Set and QuiteSet also write to storage. The
/// bool, int, float and string subclasses only choose the storage class and a default, and their
/// factories pass name before length to the storage constructor.
/// </summary>
public abstract class ObservableLSArray<T> : ObservableArray<T>, ILocalStorageArray<T>
{
    protected ILocalStorageArray<T> ls;

    public ObservableLSArray(int length, string name, T defaultValue) : base(length, name)
    {
        // The base array starts at default(T); the saved values then fill it.
        ls = CreateLSA(length, name, defaultValue);
        for (int i = 0; i < length; i++) _values[i] = ls[i];
    }

    public ObservableLSArray(int length, T defaultValue) : base(length)
    {
        // This constructor chains to the length-only base, so the name field has not been assigned
        // and CreateLSA receives its null value.
        ls = CreateLSA(length, name, defaultValue);
        for (int i = 0; i < length; i++) _values[i] = ls[i];
    }

    protected abstract ILocalStorageArray<T> CreateLSA(int length, string name, T defaultValue);

    public override void Set(int i, T t)
    {
        // Storage is written even when base.Set skipped an equal value, and handlers run before
        // the write.
        base.Set(i, t);
        ls[i] = t;
    }

    public override void QuiteSet(int i, T t)
    {
        // Skips handlers but still persists the value.
        base.QuiteSet(i, t);
        ls[i] = t;
    }

    public ILocalStorage<T> GetILocalStorage(int index)
    {
        // Gives one element's storage entry; writes through it change neither _values nor notify
        // handlers.
        return ls.GetILocalStorage(index);
    }

    public void Reset()
    {
        // Resets storage only; the in-memory values and subscribed handlers are left as they were.
        ls.Reset();
    }
}

public class ObservableLSArrayBool : ObservableLSArray<bool>
{
    public ObservableLSArrayBool(int length, string name) : this(length, name, false)
    {
    }

    public ObservableLSArrayBool(int length, string name, bool defaultValue) : base(length, name, defaultValue)
    {
    }

    protected override ILocalStorageArray<bool> CreateLSA(int length, string name, bool defaultValue)
    {
        return new LocalStorageArrayBool(name, length, defaultValue);
    }
}

public class ObservableLSArrayInt : ObservableLSArray<int>
{
    public ObservableLSArrayInt(int length, string name) : this(length, name, 0)
    {
    }

    public ObservableLSArrayInt(int length, string name, int defaultValue) : base(length, name, defaultValue)
    {
    }

    protected override ILocalStorageArray<int> CreateLSA(int length, string name, int defaultValue)
    {
        return new LocalStorageArrayInt(name, length, defaultValue);
    }
}

public class ObservableLSArrayFloat : ObservableLSArray<float>
{
    public ObservableLSArrayFloat(int length, string name) : this(length, name, 0f)
    {
    }

    public ObservableLSArrayFloat(int length, string name, float defaultValue) : base(length, name, defaultValue)
    {
    }

    protected override ILocalStorageArray<float> CreateLSA(int length, string name, float defaultValue)
    {
        return new LocalStorageArrayFloat(name, length, defaultValue);
    }
}

public class ObservableLSArrayString : ObservableLSArray<string>
{
    public ObservableLSArrayString(int length, string name) : this(length, name, "")
    {
    }

    public ObservableLSArrayString(int length, string name, string defaultValue) : base(length, name, defaultValue)
    {
    }

    protected override ILocalStorageArray<string> CreateLSA(int length, string name, string defaultValue)
    {
        return new LocalStorageArrayString(name, length, defaultValue);
    }
}
