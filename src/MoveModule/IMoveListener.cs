/*
 * Receives movement callbacks at the start, at each step and at the end, each with a 3D position.
 */
using UnityEngine;

namespace MoveModule {
	public interface IMoveListener {

		void OnMoveStart(Vector3 pos);

		void OnMoveStep(Vector3 pos);

		void OnMoveEnd(Vector3 pos);
	}
}
