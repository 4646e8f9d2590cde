/*
 * Persists a float through PlayerPrefs float storage under the name plus "_F", with 0 as the
 * default.
 */
using UnityEngine;
public class LocalStorageFloat : LocalStorage<float>
{
    public LocalStorageFloat(string name) : this(name, 0) { }
    public LocalStorageFloat(string name, float defaultValue) : base(name + "_F", defaultValue) { }
    protected override float GetPrefs() { return PlayerPrefs.GetFloat(_name); }
    protected override void SetPrefs(float value) { PlayerPrefs.SetFloat(_name, value); }
}
