/*
 * Subscription contract for indexed collections; each handler receives an int index and two values
 * of T.
 */
using System;

public interface IIndexChangeObservable<T> {

	void On(Action<int, T, T> handler);

	void OnAndInit(Action<int, T, T> handler);

	void Off(Action<int, T, T> handler);

	void Listen(bool isOn, Action<int, T, T> handler);

	void ListenAndInit(bool isOn, Action<int, T, T> handler);
}
