/*
 * Receives input callbacks: down and up positions, and movement as a delta.
 */
using UnityEngine;

namespace InputModule {
    public interface IInputListener {

        void OnInputDown(Vector2 point);

        void OnInputUp(Vector2 point);

        void OnInputMove(Vector2 delta);
    }
}
