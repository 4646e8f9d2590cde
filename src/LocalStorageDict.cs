/*
 * A map from string keys to persisted values in which each key gets its own storage entry, named
 * from the map name, "_D_" and the key. Entries are created on first access and cached, so the map
 * knows only the keys touched since construction, and enumeration and Reset cover those keys
 * alone. The four typed subclasses choose the storage type through CreateLS.
 */
using System.Collections.Generic;
public class LocalStorageDictBool : LocalStorageDict<bool>
{
    public LocalStorageDictBool(string name) : this(name, false) { }
    public LocalStorageDictBool(string name, bool defaultValue) : base(name, defaultValue) { }
    protected override ILocalStorage<bool> CreateLS(string name, bool defaultValue) { return new LocalStorageBool(name, defaultValue); }
}
public class LocalStorageDictInt : LocalStorageDict<int>
{
    public LocalStorageDictInt(string name) : this(name, 0) { }
    public LocalStorageDictInt(string name, int defaultValue) : base(name, defaultValue) { }
    protected override ILocalStorage<int> CreateLS(string name, int defaultValue) { return new LocalStorageInt(name, defaultValue); }
}
public class LocalStorageDictFloat : LocalStorageDict<float>
{
    public LocalStorageDictFloat(string name) : this(name, 0) { }
    public LocalStorageDictFloat(string name, float defaultValue) : base(name, defaultValue) { }
    protected override ILocalStorage<float> CreateLS(string name, float defaultValue) { return new LocalStorageFloat(name, defaultValue); }
}
public class LocalStorageDictString : LocalStorageDict<string>
{
    public LocalStorageDictString(string name) : this(name, "") { }
    public LocalStorageDictString(string name, string defaultValue) : base(name, defaultValue) { }
    protected override ILocalStorage<string> CreateLS(string name, string defaultValue) { return new LocalStorageString(name, defaultValue); }
}
public abstract class LocalStorageDict<T> : ILocalStorageDict<T>
{
    protected Dictionary<string, ILocalStorage<T>> _dict = new Dictionary<string, ILocalStorage<T>>();
    protected T _defaultValue;
    protected string _name;
    protected abstract ILocalStorage<T> CreateLS(string name, T defaultValue);
    public LocalStorageDict(string name, T defaultValue)
    {
        _name = name;
        _defaultValue = defaultValue;
    }
    public T this[string key]
    {
        get { return GetILocalStorage(key).Value; }
        set { GetILocalStorage(key).Value = value; }
    }
    public ILocalStorage<T> GetILocalStorage(string key)
    {
        // First access creates the entry with the map default, and the storage constructor keeps
        // any value already saved under that key. Example: name "hp", key "boss" and the int type
        // give the key "hp_D_boss_I".
        if (!_dict.TryGetValue(key, out ILocalStorage<T> ls))
            ls = _dict[key] = CreateLS(_name + "_D_" + key, _defaultValue);
        return ls;
    }
    /// <summary>
    /// Each cached entry writes its default back to storage.
    /// </summary>
    public void Reset() { foreach (var item in _dict) item.Value.Reset(); }
    #region Enumerator
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
    /// <summary>
    /// Returns the struct boxed as IEnumerator&lt;T&gt;. Adding a key while enumerating, including
    /// by reading an unseen key through the indexer, makes the dictionary enumerator throw.
    /// </summary>
    public IEnumerator<T> GetEnumerator()
    {
        return new Enumerator(_dict);
    }
    /// <summary>
    /// Yields the stored values only, not the keys, in the dictionary's order. Reset does nothing,
    /// so a used enumerator cannot restart.
    /// </summary>
    struct Enumerator : IEnumerator<T>
    {
        Dictionary<string, ILocalStorage<T>>.Enumerator _e;
        public Enumerator(Dictionary<string, ILocalStorage<T>> dict) { _e = dict.GetEnumerator(); }
        public T Current { get { return _e.Current.Value.Value; } }
        object System.Collections.IEnumerator.Current { get { return _e.Current.Value.Value; } }
        public void Dispose() { _e.Dispose(); }
        public bool MoveNext() { return _e.MoveNext(); }
        public void Reset() { }
    }
    #endregion
}
