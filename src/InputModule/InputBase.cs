using System.Collections.Generic;
using UnityEngine;

namespace InputModule {
    // Base of the input sources; subclasses call Down/Move/Up and the bound listeners receive them.
    public class InputBase : MonoBehaviour {
        public readonly Listener listener = new Listener();

        protected void Down(Vector2 point) {
            listener.OnInputDown(point);
        }

        protected void Move(Vector2 delta) {
            listener.OnInputMove(delta);
        }

        protected void Up(Vector2 point) {
            listener.OnInputUp(point);
        }

        // The bound listeners, forwarded to in binding order; binding twice keeps one entry.
        public class Listener : IInputListener {
            List<IInputListener> list = new List<IInputListener>();

            public void Listen(bool isOn, IInputListener l) {
                if(isOn) {
                    if(!list.Contains(l)) list.Add(l);
                } else {
                    list.Remove(l);
                }
            }

            public void OnInputDown(Vector2 point) {
                foreach(var l in list.ToArray()) l.OnInputDown(point);
            }

            public void OnInputMove(Vector2 delta) {
                foreach(var l in list.ToArray()) l.OnInputMove(delta);
            }

            public void OnInputUp(Vector2 point) {
                foreach(var l in list.ToArray()) l.OnInputUp(point);
            }
        }
    }
}
