// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners and persistent (inspector-wired) calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
        public bool hasArgument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> m_Runtime = new List<Delegate>();
        List<Delegate> Runtime => m_Runtime ?? (m_Runtime = new List<Delegate>());

        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
        public Object GetPersistentTarget(int index) { return m_PersistentCalls[index].target; }
        public string GetPersistentMethodName(int index) { return m_PersistentCalls[index].methodName; }
        public void RemoveAllListeners() { Runtime.Clear(); }

        // Wires a call as the inspector does; with no argument the event's own arguments are passed on.
        public void AddPersistentListener(Object target, string methodName) { m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName }); }
        /// <summary>
        /// Unity's UnityEventBase has no public AddPersistentListener methods; there, persistent
        /// calls are wired in the inspector or through the editor-only UnityEventTools.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, object argument) { m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true }); }

        protected void AddDelegate(Delegate d) { Runtime.Add(d); }
        protected void RemoveDelegate(Delegate d) { Runtime.Remove(d); }

        protected void InvokeAll(object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToList())
            {
                if (!Object.IsAlive(call.target) || string.IsNullOrEmpty(call.methodName)) continue;
                object[] callArgs = call.hasArgument ? new[] { call.argument } : args;
                MethodInfo m = FindMethod(call.target.GetType(), call.methodName, callArgs.Length);
                PropertyInfo p = m == null && callArgs.Length == 1 ? call.target.GetType().GetProperty(call.methodName) : null;
                if (m != null) m.Invoke(call.target, callArgs);
                else if (p != null) p.SetValue(call.target, callArgs[0]);
            }
            foreach (Delegate d in Runtime.ToList()) d.DynamicInvoke(args);
        }

        static MethodInfo FindMethod(Type t, string name, int argCount)
        {
            // This takes the first instance method whose name and parameter count match, whatever
            // the parameter types, so among overloads of equal arity the choice follows reflection
            // order; Unity matches persistent calls on parameter types as well.
            return t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }); }
    }
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokeAll(new object[] { arg0, arg1, arg2 }); }
    }
}
