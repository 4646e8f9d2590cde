/*
 * Combines a blackboard-backed cache with a persisted value of the same name, so the blackboard
 * reflects what storage holds and writes go to both. The abstract class builds its storage through
 * CreateLS in its constructor, and the four typed subclasses choose the matching storage type.
 */
using UnityEngine;
public abstract class LocalStorageBB<T, T2> : BBCache<T>, IBBCache<T>, ILocalStorage<T> where T2 : LocalStorage<T>
{
    protected T2 _ls;
    protected abstract T2 CreateLS(string name, T defaultValue);
    /// <summary>
    /// The base constructor first posts the default to the blackboard. The stored value, which may
    /// differ from the default, then replaces it in both the blackboard and the cache.
    /// </summary>
    public LocalStorageBB(BlackBoard bb, string name, T defaultValue) : base(bb, name, defaultValue)
    {
        _ls = CreateLS(name, defaultValue);
        bb.Set(name, _ls.Value);
        _value = _ls.Value;
    }
    public override T Value
    {
        get { return _value; }
        set { Set(value); }
    }
    public T Get() { return _value; }
    public void Set(T value)
    {
        if (Equals(_value, value)) return;
        _value = value;
        _ls.Set(value);
        _bb.Set(_name, value);
    }
    public void Save() { _ls.Set(_ls.Get()); }
    public void Reload()
    {
        _ls.Reload();
        // Assigning through Value runs Set, which compares the value with the cached one. On a
        // change, Set writes storage again and updates the blackboard.
        this.Value = _ls.Value;
    }
    /// <summary>
    /// Reset and Clear act only on storage, so the cached value and the blackboard keep their old
    /// value until Reload.
    /// </summary>
    public void Reset() { _ls.Reset(); }
    public void Clear() { _ls.Clear(); }
}
public class LocalStorageBBBool : LocalStorageBB<bool, LocalStorageBool>
{
    public LocalStorageBBBool(BlackBoard bb, string name) : this(bb, name, false) { }
    public LocalStorageBBBool(BlackBoard bb, string name, bool defaultValue) : base(bb, name, defaultValue) { }
    protected override LocalStorageBool CreateLS(string name, bool defaultValue) { return new LocalStorageBool(name, defaultValue); }
}
public class LocalStorageBBInt : LocalStorageBB<int, LocalStorageInt>
{
    public LocalStorageBBInt(BlackBoard bb, string name) : this(bb, name, 0) { }
    public LocalStorageBBInt(BlackBoard bb, string name, int defaultValue) : base(bb, name, defaultValue) { }
    protected override LocalStorageInt CreateLS(string name, int defaultValue) { return new LocalStorageInt(name, defaultValue); }
}
public class LocalStorageBBFloat : LocalStorageBB<float, LocalStorageFloat>
{
    public LocalStorageBBFloat(BlackBoard bb, string name) : this(bb, name, 0) { }
    public LocalStorageBBFloat(BlackBoard bb, string name, float defaultValue) : base(bb, name, defaultValue) { }
    protected override LocalStorageFloat CreateLS(string name, float defaultValue) { return new LocalStorageFloat(name, defaultValue); }
}
public class LocalStorageBBString : LocalStorageBB<string, LocalStorageString>
{
    public LocalStorageBBString(BlackBoard bb, string name) : this(bb, name, "") { }
    public LocalStorageBBString(BlackBoard bb, string name, string defaultValue) : base(bb, name, defaultValue) { }
    protected override LocalStorageString CreateLS(string name, string defaultValue) { return new LocalStorageString(name, defaultValue); }
}
