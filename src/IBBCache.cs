/*
 * Contract for a value of type T with subscribable handlers that each take two object arguments.
 */
using System;

public interface IBBCache<T> {

	void On(Action<object, object> handler);

	void OnAndInit(Action<object, object> handler);

	void Off(Action<object, object> handler);

	void Listen(bool isOn, Action<object, object> handler);

	void ListenAndInit(bool isOn, Action<object, object> handler);

	T Value { get; set; }
}
