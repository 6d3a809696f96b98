// Stands in for UnityEngine.Events: UnityEvent with 0 to 2 arguments and its listeners. A listener
// whose target lies in an instantiated hierarchy is pointed at the copy, as Unity does for the
// listeners set in the editor.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate call) => listeners.Add(call);

        internal void CopyListeners(UnityEventBase source, Dictionary<object, object> map)
        {
            listeners = new List<Delegate>();
            if (source == null) return;
            foreach (Delegate d in source.listeners)
                listeners.Add(d.Target != null && map.TryGetValue(d.Target, out object target)
                    ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray().Cast<UnityAction>()) a();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Unity also gives every UnityEvent RemoveListener and RemoveAllListeners; here the one-
        /// and two-argument events can only add listeners, and none can remove them all at once.
        /// </summary>
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in listeners.ToArray().Cast<UnityAction<T0>>()) a(arg0);
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> a in listeners.ToArray().Cast<UnityAction<T0, T1>>()) a(arg0, arg1);
        }
    }
}
