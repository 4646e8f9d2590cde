/// <summary>
/// An observable value that is also kept in local storage (Save, Reload, Reset, Clear).
/// </summary>
public interface IObservableLS<T> : IObservable<T>, ILocalStorage
{
}
