// Stand-in for Unity's UnityEngine.Events (UnityAction delegates and runtime-listener UnityEvents).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Holds runtime listeners only; Instantiate gives clones fresh instances.
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null) calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            calls.RemoveAll(c => c.Equals(call));
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        // Copy, so listeners added or removed during Invoke do not disturb the loop.
        protected Delegate[] Snapshot()
        {
            return calls.ToArray();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            foreach (var c in Snapshot()) ((UnityAction)c)();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var c in Snapshot()) ((UnityAction<T0>)c)(arg0);
        }
    }
}
