/*
 * Persists a bool as the int 1 or 0 under the name plus "_B". Any other stored int reads back as
 * false.
 */
using UnityEngine;
public class LocalStorageBool : LocalStorage<bool>
{
    public LocalStorageBool(string name) : this(name, false) { }
    public LocalStorageBool(string name, bool defaultValue) : base(name + "_B", defaultValue) { }
    protected override bool GetPrefs() { return PlayerPrefs.GetInt(_name) == 1; }
    protected override void SetPrefs(bool value) { PlayerPrefs.SetInt(_name, value ? 1 : 0); }
}
