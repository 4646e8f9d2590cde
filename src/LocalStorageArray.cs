/// <summary>
/// A fixed-length array of persisted values in which each slot is its own storage entry, keyed by
/// the array name, "_A_" and the index. The abstract base creates every slot in its constructor
/// through CreateLS, which the four typed subclasses override to pick the bool, int, float or
/// string storage type. Indexer reads and writes go straight to the slot's Value.
/// </summary>
public class LocalStorageArrayBool : LocalStorageArray<bool>
{
    public LocalStorageArrayBool(string name, int length) : this(name, length, false) { }
    public LocalStorageArrayBool(string name, int length, bool defaultValue) : base(name, length, defaultValue) { }
    protected override ILocalStorage<bool> CreateLS(string name, bool defaultValue) { return new LocalStorageBool(name, defaultValue); }
}
public class LocalStorageArrayInt : LocalStorageArray<int>
{
    public LocalStorageArrayInt(string name, int length) : this(name, length, 0) { }
    public LocalStorageArrayInt(string name, int length, int defaultValue) : base(name, length, defaultValue) { }
    protected override ILocalStorage<int> CreateLS(string name, int defaultValue) { return new LocalStorageInt(name, defaultValue); }
}
public class LocalStorageArrayFloat : LocalStorageArray<float>
{
    public LocalStorageArrayFloat(string name, int length) : this(name, length, 0) { }
    public LocalStorageArrayFloat(string name, int length, float defaultValue) : base(name, length, defaultValue) { }
    protected override ILocalStorage<float> CreateLS(string name, float defaultValue) { return new LocalStorageFloat(name, defaultValue); }
}
public class LocalStorageArrayString : LocalStorageArray<string>
{
    public LocalStorageArrayString(string name, int length) : this(name, length, "") { }
    public LocalStorageArrayString(string name, int length, string defaultValue) : base(name, length, defaultValue) { }
    protected override ILocalStorage<string> CreateLS(string name, string defaultValue) { return new LocalStorageString(name, defaultValue); }
}
public abstract class LocalStorageArray<T> : ILocalStorageArray<T>
{
    protected ILocalStorage<T>[] _array;
    protected T _defaultValue;
    protected string _name;
    protected abstract ILocalStorage<T> CreateLS(string name, T defaultValue);
    /// <summary>
    /// The length is fixed here, and indices outside 0 to length-1 throw from the array access.
    /// Example: name "lv" with length 3 and the int type stores "lv_A_0_I", "lv_A_1_I" and
    /// "lv_A_2_I", because the typed storage appends its own suffix.
    /// </summary>
    public LocalStorageArray(string name, int length, T defaultValue)
    {
        _name = name;
        _defaultValue = defaultValue;
        _array = new ILocalStorage<T>[length];
        for (int i = 0; i < _array.Length; i++)
            _array[i] = CreateLS(name + "_A_" + i, defaultValue);
    }
    public int Length { get { return _array.Length; } }
    public T this[int index]
    {
        get { return _array[index].Value; }
        set { _array[index].Value = value; }
    }
    public ILocalStorage<T> GetILocalStorage(int index) { return _array[index]; }
    /// <summary>
    /// Reset writes each slot's default back to storage, and the length stays the same.
    /// </summary>
    public void Reset()
    {
        for (int i = 0, len = _array.Length; i < len; i++)
            _array[i].Reset();
    }
}
