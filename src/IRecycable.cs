/*
 * Single-method contract that declares OnRecycle for recyclable objects.
 */
using UnityEngine;

public interface IRecycable {

	void OnRecycle();
}
