/*
 * Single-method contract that initialises from a list of Vector3 points.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MoveModule {
	public interface ISharpRequire {

		void Init(List<Vector3> inline);
	}
}
