// Part of a plain stand-in for the Unity engine, not Unity's code: events whose listeners are added at run
// time (or by the scene that holds them) and called in order by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>The listeners of an event, in the order added.</summary>
    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        internal readonly List<TAction> listeners = new List<TAction>();

        public void AddListener(TAction call) { if (call != null) listeners.Add(call); }

        public void RemoveListener(TAction call) { listeners.RemoveAll(l => l.Equals(call)); }

        /// <summary>A copy, so that a listener may add or remove listeners while the event runs.</summary>
        protected TAction[] Listeners { get { return listeners.ToArray(); } }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (UnityAction call in Listeners) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in Listeners) call(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase<UnityAction<T0, T1, T2>>
    {
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> call in Listeners) call(arg0, arg1, arg2); }
    }
}
