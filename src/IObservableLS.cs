// An observable value that is also kept in local storage (Save, Reload, Reset, Clear).
public interface IObservableLS<T> : IObservable<T>, ILocalStorage
{
}
