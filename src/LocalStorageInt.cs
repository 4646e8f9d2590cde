/*
 * Persists an int through PlayerPrefs integer storage under the name plus "_I", with 0 as the
 * default.
 */
using UnityEngine;
public class LocalStorageInt : LocalStorage<int>
{
    public LocalStorageInt(string name) : this(name, 0) { }
    public LocalStorageInt(string name, int defaultValue) : base(name + "_I", defaultValue) { }
    protected override int GetPrefs() { return PlayerPrefs.GetInt(_name); }
    protected override void SetPrefs(int value) { PlayerPrefs.SetInt(_name, value); }
}
