/*
 * Observable single value of T whose change handlers each receive two T values.
 */
using System;

public interface IObservable<T> {
    T Value { get; set; }
    void On(Action<T, T> handler);
    void OnAndInit(Action<T, T> handler);
    void Off(Action<T, T> handler);
    void Listen(bool isOn, Action<T, T> handler);
    void ListenAndInit(bool isOn, Action<T, T> handler);
}
