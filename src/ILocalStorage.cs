/// <summary>
/// Persistence contract with save, reload, reset and clear operations for stored data.
/// </summary>
public interface ILocalStorage
{
	void Save();

	void Reload();

	void Reset();

	void Clear();
}
