using UnityEngine;
public class LocalStorageString : LocalStorage<string>
{
    public LocalStorageString(string name) : this(name, "") { }
    /// <summary>
    /// The "_S" suffix separates string keys from other types that share the same name.
    /// </summary>
    public LocalStorageString(string name, string defaultValue) : base(name + "_S", defaultValue) { }
    protected override string GetPrefs() { return PlayerPrefs.GetString(_name); }
    protected override void SetPrefs(string value) { PlayerPrefs.SetString(_name, value); }
}
