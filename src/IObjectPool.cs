/// <summary>
/// Pooling contracts: a pool hands out and takes back T and can recycle everything it holds.
/// </summary>
public interface IRecycleAll
{
    void RecycleAll();
}

public interface IObjectPool<T>: IRecycleAll
{
    T Get();
    void Recycle(T t);
}
