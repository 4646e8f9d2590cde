/// <summary>
/// Typed storage that exposes the stored T through Value, or through Get and Set.
/// </summary>
public interface ILocalStorage<T> : ILocalStorage
{
	T Value { get; set; }

	T Get();

	void Set(T value);
}
