/*
 * Persists an enum by its ToString name under the name plus "_E" and parses it back with
 * Enum.Parse, which throws on an unknown name.
 */
using UnityEngine;
using System;
public class LocalStorageEnum<E> : LocalStorage<E> where E : Enum
{
    protected static Type typeofE = typeof(E);
    public LocalStorageEnum(string name) : this(name, default(E)) { }
    public LocalStorageEnum(string name, E defaultValue) : base(name + "_E", defaultValue) { }
    protected override E GetPrefs() { return (E)Enum.Parse(typeofE, PlayerPrefs.GetString(_name)); }
    protected override void SetPrefs(E value) { PlayerPrefs.SetString(_name, value + ""); }
}
