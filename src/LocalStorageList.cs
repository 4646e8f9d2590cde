/*
 * A growable list of persisted values whose length is also persisted, so the list rebuilds itself
 * from storage on construction. Item i lives under the list name, "_L_" and i, and the count lives
 * under the name plus "_L_Count". Add and Pop change only the tail and then save the count. The
 * typed subclasses pick the storage type through CreateLS.
 */
using System.Collections.Generic;
public class LocalStorageListBool : LocalStorageList<bool>
{
    public LocalStorageListBool(string name) : this(name, false) { }
    public LocalStorageListBool(string name, bool defaultValue) : base(name, defaultValue) { }
    protected override ILocalStorage<bool> CreateLS(string name, bool defaultValue) { return new LocalStorageBool(name, defaultValue); }
}
public class LocalStorageListInt : LocalStorageList<int>
{
    public LocalStorageListInt(string name) : this(name, 0) { }
    public LocalStorageListInt(string name, int defaultValue) : base(name, defaultValue) { }
    protected override ILocalStorage<int> CreateLS(string name, int defaultValue) { return new LocalStorageInt(name, defaultValue); }
}
public class LocalStorageListFloat : LocalStorageList<float>
{
    public LocalStorageListFloat(string name) : this(name, 0) { }
    public LocalStorageListFloat(string name, float defaultValue) : base(name, defaultValue) { }
    protected override ILocalStorage<float> CreateLS(string name, float defaultValue) { return new LocalStorageFloat(name, defaultValue); }
}
public class LocalStorageListString : LocalStorageList<string>
{
    public LocalStorageListString(string name) : this(name, "") { }
    public LocalStorageListString(string name, string defaultValue) : base(name, defaultValue) { }
    protected override ILocalStorage<string> CreateLS(string name, string defaultValue) { return new LocalStorageString(name, defaultValue); }
}
public abstract class LocalStorageList<T> : ILocalStorageList<T>
{
    LocalStorageInt _count;
    T _defaultValue;
    string _name;
    List<ILocalStorage<T>> _list = new List<ILocalStorage<T>>();
    protected abstract ILocalStorage<T> CreateLS(string name, T defaultValue);
    public LocalStorageList(string name, T defaultValue)
    {
        _name = name;
        _defaultValue = defaultValue;
        _count = new LocalStorageInt(name + "_L_Count");
        // Each saved slot is recreated with the default, and its storage constructor reads the
        // saved value, so earlier items come back. Example: a stored count of 2 reloads slots 0
        // and 1.
        for (int i = 0; i < _count.Value; i++)
            _Add(defaultValue);
    }
    public T this[int index]
    {
        get { return _list[index].Value; }
        set { _list[index].Value = value; }
    }
    private void _Add(T value) { _list.Add(CreateLS(_name + "_L_" + _list.Count, value)); }
    /// <summary>
    /// The new slot takes the next index, assigning through Value stores the item, and the count is
    /// saved last.
    /// </summary>
    public void Add(T value) { _Add(_defaultValue); _list[_list.Count - 1].Value = value; _count.Value = _list.Count; }
    /// <summary>
    /// Pop on an empty list throws from the index access. The removed slot is reset to the default
    /// in storage after its value is read, so a later Add at that index starts from the default.
    /// </summary>
    public T Pop() { var ls = _list[_list.Count - 1]; _list.RemoveAt(_list.Count - 1); _count.Value = _list.Count; var value = ls.Value; ls.Reset(); return value; }
    public int Count { get { return _list.Count; } }
    public ILocalStorage<T> GetILocalStorage(int index) { return _list[index]; }
    public void Reset()
    {
        for (int i = 0, len = _list.Count; i < len; i++)
            _list[i].Reset();
        _count.Value = 0;
        _list.Clear();
    }
}
