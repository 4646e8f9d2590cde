/*
 * Relays physics messages. Base turns OnTriggerEnter and OnTriggerExit into the OnAny hooks that
 * subclasses override. CollisionEnter and TriggerExit pass the message to a delegate set by other
 * code, and do nothing while it is null.
 */
using System;
using UnityEngine;

namespace PhysicsEx
{
    // Trigger messages routed to overridable handlers.
    public class Base : MonoBehaviour
    {
        /// <summary>
        /// An override that skips the base call also skips OnAnyTriggerEnter.
        /// </summary>
        protected virtual void OnTriggerEnter(Collider other)
        {
            OnAnyTriggerEnter(other);
        }

        protected virtual void OnTriggerExit(Collider other)
        {
            OnAnyTriggerExit(other);
        }

        protected virtual void OnAnyTriggerEnter(Collider other) { }

        protected virtual void OnAnyTriggerExit(Collider other) { }
    }

    /// 碰撞进入 -> on
    public class CollisionEnter : MonoBehaviour
    {
        public Action<Collision> on;

        private void OnCollisionEnter(Collision collision)
        {
            on?.Invoke(collision);
        }
    }

    /// 离开触发器 -> on
    public class TriggerExit : MonoBehaviour
    {
        public Action<Collider> on;

        private void OnTriggerExit(Collider other)
        {
            on?.Invoke(other);
        }
    }
}
