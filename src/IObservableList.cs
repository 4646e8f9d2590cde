/// <summary>
/// Observable list and array of T with indexed change subscriptions; both offer Set and QuiteSet,
/// and the list also has Add and Pop.
/// </summary>
public interface IObservableList<T>:IIndexChangeObservable<T>
{
    T this[int i] { get; set; }
    int Count { get; }
    void Set(int i, T t);
    void QuiteSet(int i, T t);
    void Add(T value);
    T Pop();
}

public interface IObservableArray<T>:IIndexChangeObservable<T>
{
    T this[int i] { get; set; }
    int Length { get; }
    void Set(int i, T t);
    void QuiteSet(int i, T t);
}
