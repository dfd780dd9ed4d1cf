// Stand-in for Unity's UnityEngine.Events.UnityEventBase and UnityEvent: persistent (inspector-wired) calls, then runtime listeners.
//
// Internal API for the Resources loader and the Instantiate cloner (CORE):
//   event.AddPersistentCall(UnityEngine.Object target, string methodName, object argument)
//       Adds an inspector-wired call. target is the GameObject or component the call names; methodName is
//       a public or private instance method of it (or of a base class); argument is null for a method
//       without parameters, else the single argument (int/float/double/bool/string/enum name or value/
//       UnityEngine.Object; numbers and strings are converted to the parameter type). Throws
//       MissingMethodException when no such method exists.
//   The calls are kept in the [SerializeField] list m_PersistentCalls.
//       PersistentCall is [Serializable] with public fields Target, MethodName, Argument, so a reflective
//       field copy carries it to a clone and retargets Target to the clone's copy. Runtime listeners are
//       [NonSerialized] and are not copied, as in Unity.
// Invoke calls the persistent calls in order (skipping those whose target is null or destroyed), then a
// snapshot of the runtime listeners, so adding or removing listeners during Invoke takes effect next time.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        public UnityEngine.Object Target;
        public string MethodName;
        public object Argument;

        internal void Invoke()
        {
            if (Target == null) return;
            MethodInfo method = UnityEventBase.FindMethod(Target.GetType(), MethodName, Argument, out object[] args);
            if (method == null)
                throw new MissingMethodException(Target.GetType().Name, MethodName);
            try { method.Invoke(Target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void AddPersistentCall(UnityEngine.Object target, string methodName, object argument)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (FindMethod(target.GetType(), methodName, argument, out _) == null)
                throw new MissingMethodException(target.GetType().Name, methodName);
            m_PersistentCalls.Add(new PersistentCall { Target = target, MethodName = methodName, Argument = argument });
        }

        protected void InvokePersistentCalls()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray()) call.Invoke();
        }

        // Finds an instance method named name on type or a base type taking no parameter (argument null)
        // or one parameter the argument converts to; args receives the converted argument list.
        internal static MethodInfo FindMethod(Type type, string name, object argument, out object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (argument == null && ps.Length == 0) { args = Array.Empty<object>(); return m; }
                    if (ps.Length == 1 && TryConvert(argument, ps[0].ParameterType, out object value)) { args = new[] { value }; return m; }
                }
            }
            args = null;
            return null;
        }

        static bool TryConvert(object value, Type type, out object result)
        {
            result = value;
            if (value == null) return !type.IsValueType;
            if (type.IsInstanceOfType(value)) return true;
            try
            {
                if (type.IsEnum)
                {
                    result = value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, Convert.ToInt64(value));
                    return true;
                }
                if (value is IConvertible && (type.IsPrimitive || type == typeof(string)))
                {
                    result = Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException) { }
            return false;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> m_Calls;

        public void AddListener(UnityAction call)
        {
            (m_Calls ?? (m_Calls = new List<UnityAction>())).Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_Calls?.RemoveAll(c => c.Equals(call));
        }

        public void Invoke()
        {
            InvokePersistentCalls();
            if (m_Calls == null) return;
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }
}
