/// <summary>
/// List storage of T with a count, add, pop, indexed access and per-element ILocalStorage&lt;T&gt;.
/// </summary>
public interface ILocalStorageList<T> {
    int Count { get; }

    T this[int index] { get; set; }

    void Add(T value);

    T Pop();

    ILocalStorage<T> GetILocalStorage(int index);

    void Reset();
}
