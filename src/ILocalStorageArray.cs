/// <summary>
/// Indexed storage of T with a Length, per-element ILocalStorage&lt;T&gt; access and a reset.
/// </summary>
public interface ILocalStorageArray<T>
{
	int Length { get; }

	T this[int index] { get; set; }

	ILocalStorage<T> GetILocalStorage(int index);

	void Reset();
}
