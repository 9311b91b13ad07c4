// Part of a plain stand-in for the Unity engine, not Unity's code: events whose listeners are added at run
// time (or by the scene that holds them) and called in order by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public class UnityEvent
    {
        // Listeners in the order added; Invoke runs over a copy, so a listener may add or remove listeners.
        internal readonly List<Delegate> listeners = new List<Delegate>();

        public UnityEvent() { }

        public void AddListener(UnityAction call) { if (call != null) listeners.Add(call); }

        public void RemoveListener(UnityAction call) { listeners.RemoveAll(l => l.Equals(call)); }

        public void Invoke() { foreach (Delegate d in listeners.ToArray()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        // Listeners in the order added; Invoke runs over a copy, so a listener may add or remove listeners.
        internal readonly List<Delegate> listeners = new List<Delegate>();

        public UnityEvent() { }

        public void AddListener(UnityAction<T0> call) { if (call != null) listeners.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { listeners.RemoveAll(l => l.Equals(call)); }

        public void Invoke(T0 arg0) { foreach (Delegate d in listeners.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2>
    {
        // Listeners in the order added; Invoke runs over a copy, so a listener may add or remove listeners.
        internal readonly List<Delegate> listeners = new List<Delegate>();

        public UnityEvent() { }

        public void AddListener(UnityAction<T0, T1, T2> call) { if (call != null) listeners.Add(call); }

        public void RemoveListener(UnityAction<T0, T1, T2> call) { listeners.RemoveAll(l => l.Equals(call)); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (Delegate d in listeners.ToArray()) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2); }
    }
}
