/*
 * String-keyed, enumerable storage of T with per-key ILocalStorage<T> access and a reset.
 */
using System.Collections.Generic;

public interface ILocalStorageDict<T> : IEnumerable<T>
{
	T this[string key] { get; set; }

	ILocalStorage<T> GetILocalStorage(string key);

	void Reset();
}
