/*
 * Base for one typed value persisted under one PlayerPrefs key and held in memory after
 * construction. Subclasses supply the typed read and write.
 */
using UnityEngine;
public abstract class LocalStorage<T> : ILocalStorage<T>, ILocalStorage
{
    protected T _defaultValue;
    protected T _value;
    protected string _name;
    protected abstract T GetPrefs();
    protected abstract void SetPrefs(T value);
    public LocalStorage(string name, T defaultValue)
    {
        _name = name;
        _defaultValue = defaultValue;
        // A missing key is first written with the default, so the read that follows finds a stored
        // value.
        if (!PlayerPrefs.HasKey(name)) SetPrefs(defaultValue);
        _value = GetPrefs();
    }
    public string Name { get { return _name; } }
    public T Value
    {
        get { return _value; }
        set { Set(value); }
    }
    public T Get() { return _value; }
    public void Set(T value)
    {
        if (Equals(_value, value)) return;
        _value = value;
        SetPrefs(value);
    }
    public void Save() { Set(Get()); }
    public void Reload() { _value = GetPrefs(); }
    public void Reset() { Set(_defaultValue); }
    public void Clear() { PlayerPrefs.DeleteKey(_name); }
}
