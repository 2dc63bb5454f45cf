// Stand-in for the Unity engine's Java bridge: a Java class name reaches the .NET type of that full name (stubs/Android); calls go by method name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal object target;
        internal AndroidJavaObject(object target) { this.target = target; }

        // A method the Java side lacks throws, as on a device.
        object Invoke(string methodName, object[] args)
        {
            args = args ?? new object[0];
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            Type type = target as Type ?? target.GetType();
            // Unity matches Java overloads by argument types and throws AndroidJavaException for a
            // missing method, field or class. Here the first method with that name and argument
            // count is taken, and .NET exceptions carry the Java text.
            MethodInfo m = type.GetMethods(flags).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) throw new MissingMethodException("java.lang.NoSuchMethodError: no non-static method with name='" + methodName + "' in " + type.FullName);
            try { return m.Invoke(m.IsStatic ? null : target, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return (T)Convert.ChangeType(Invoke(methodName, args), typeof(T)); }

        public T GetStatic<T>(string fieldName)
        {
            Type type = (Type)target;
            object v = (object)type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static)?.GetValue(null)
                ?? type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
            if (v == null) throw new MissingFieldException("java.lang.NoSuchFieldError: no static field with name='" + fieldName + "' in " + type.FullName);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(v) : (T)v;
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(typeof(AndroidJavaClass).Assembly.GetType(className))
        {
            if (target == null) throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
        }
    }
}
