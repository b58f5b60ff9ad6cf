// Stand-in for Unity's UnityEvent family and the editor call that scenes record persistent listeners with.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // A persistent call: a target object, a method, and either a fixed argument or the event's own.
        internal class PersistentCall
        {
            public Object target;
            public MethodInfo method;
            public object[] args;
        }

        internal List<PersistentCall> persistent = new List<PersistentCall>();
        internal List<Delegate> calls = new List<Delegate>();

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var p in persistent)
            {
                Object target;
                if (p.target == null || !map.TryGetValue(p.target, out target))
                    target = p.target;
                copy.persistent.Add(new PersistentCall { target = target, method = p.method, args = p.args });
            }
            return copy;
        }

        internal void AddPersistent(Delegate call, object[] args)
        {
            persistent.Add(new PersistentCall { target = (Object)call.Target, method = call.Method, args = args });
        }

        protected void Add(Delegate call)
        {
            calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        protected void InvokeAll(object[] args)
        {
            foreach (var p in persistent.ToArray())
            {
                if (p.target == null)
                    continue;
                try
                {
                    p.method.Invoke(p.target, p.args ?? args);
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException;
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }

        public void Invoke()
        {
            InvokeAll(new object[0]);
            foreach (UnityAction call in calls.ToArray())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void Invoke(T0 arg0)
        {
            InvokeAll(new object[] { arg0 });
            foreach (UnityAction<T0> call in calls.ToArray())
                call(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokeAll(new object[] { arg0, arg1 });
            foreach (UnityAction<T0, T1> call in calls.ToArray())
                call(arg0, arg1);
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    // The editor's way of recording a listener in a scene or prefab: Instantiate copies it and retargets it.
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.AddPersistent(call, null);
        }

        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call)
        {
            unityEvent.AddPersistent(call, null);
        }

        public static void AddStringPersistentListener(UnityEventBase unityEvent, UnityAction<string> call, string argument)
        {
            unityEvent.AddPersistent(call, new object[] { argument });
        }
    }
}
