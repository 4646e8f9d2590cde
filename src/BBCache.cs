/*
 * Wraps one named blackboard entry with a typed local copy, so reads come from the field and
 * writes go to both. Listener registration is forwarded to the blackboard under the same name.
 */
using System;
public class BBCache<T> : IBBCache<T>
{
    protected BlackBoard _bb;
    protected string _name;
    protected T _value;
    public BBCache(BlackBoard bb, string name) : this(bb, name, default(T)) { }
    public BBCache(BlackBoard bb, string name, T defaultValue)
    {
        _bb = bb;
        _name = name;
        _value = defaultValue;
        bb.Set(name, defaultValue);
    }
    public void On(Action<object, object> handler) { _bb.On(_name, handler); }
    public void OnAndInit(Action<object, object> handler) { _bb.OnAndInit(_name, handler); }
    public void Off(Action<object, object> handler) { _bb.Off(_name, handler); }
    public void Listen(bool isOn, Action<object, object> handler) { _bb.Listen(isOn, _name, handler); }
    public void ListenAndInit(bool isOn, Action<object, object> handler) { _bb.ListenAndInit(isOn, _name, handler); }
    public virtual T Value
    {
        get { return _value; }
        set
        {
            // Equal values return early, so the blackboard is written only when the value actually
            // changes.
            if (Equals(_value, value)) return;
            _value = value;
            _bb.Set(_name, value);
        }
    }
}
