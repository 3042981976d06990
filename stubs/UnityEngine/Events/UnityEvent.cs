// Stand-in for Unity's UnityEngine.Events (not the real engine): UnityAction delegates and UnityEvent with
// listeners that Invoke calls in the order they were added.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// One listener. A listener on a UnityEngine.Object is kept as target and method, so Instantiate points the
        /// copy's listener at the copied object, as Unity does with the listeners set in the editor; any other
        /// listener (a lambda) is kept as the delegate itself.
        /// </summary>
        [Serializable]
        private sealed class Call
        {
            public Object target;
            public MethodInfo method;
            public Delegate action;

            public bool Matches(Delegate d) =>
                action != null ? action.Equals(d) : ReferenceEquals(target, d.Target) && method == d.Method;
        }

        private readonly List<Call> calls = new List<Call>();

        protected void AddCall(Delegate d)
        {
            if (d == null) return;
            if (d.Target is Object o && d.GetInvocationList().Length == 1)
                calls.Add(new Call { target = o, method = d.Method });
            else
                calls.Add(new Call { action = d });
        }

        protected void RemoveCall(Delegate d)
        {
            if (d == null) return;
            calls.RemoveAll(c => c.Matches(d));
        }

        /// <summary>Calls a snapshot of the listeners, so one may remove itself while it runs; a destroyed target is skipped.</summary>
        protected void InvokeCalls(object[] args)
        {
            foreach (Call c in calls.ToArray())
            {
                try
                {
                    if (c.action != null)
                        c.action.DynamicInvoke(args);
                    else if (c.target)
                        c.method.Invoke(c.target, args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);

        public void RemoveListener(UnityAction call) => RemoveCall(call);

        public void Invoke() => InvokeCalls(Array.Empty<object>());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

        public void Invoke(T0 arg0) => InvokeCalls(new object[] { arg0 });
    }
}
