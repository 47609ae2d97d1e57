// Stand-in for Unity's Java bridge, part of the Unity engine stand-in: where Unity reaches a Java
// class over JNI, this reaches the C# class of the same full name in stubs/. A class or method with
// no stand-in throws, as Java would.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly Type mClass;
        private readonly object mInstance;

        public AndroidJavaObject(string className, params object[] args)
            : this(FindClass(className), null)
        {
            mInstance = Activator.CreateInstance(mClass, Unwrap(args));
        }

        protected AndroidJavaObject(Type javaClass, object instance)
        {
            mClass = javaClass;
            mInstance = instance;
        }

        protected static Type FindClass(string className)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type found = assembly.GetType(className);
                if (found != null)
                {
                    return found;
                }
            }
            // A missing class throws TypeLoadException in this stub, where Unity throws
            // AndroidJavaException.
            throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
        }

        private static object[] Unwrap(object[] args)
        {
            object[] unwrapped = (object[])args.Clone();
            for (int i = 0; i < unwrapped.Length; i++)
            {
                AndroidJavaObject javaObject = unwrapped[i] as AndroidJavaObject;
                if (javaObject != null)
                {
                    unwrapped[i] = javaObject.mInstance;
                }
            }
            return unwrapped;
        }

        private static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)(value == null ? null : new AndroidJavaObject(value.GetType(), value));
            }
            return (T)value;
        }

        private object Invoke(BindingFlags flags, string name, object[] args)
        {
            try
            {
                return mClass.InvokeMember(name, flags | BindingFlags.Public, null, mInstance, args);
            }
            catch (TargetInvocationException ex)
            {
                // The C# method's own exception is rethrown as it is, where Unity wraps a Java
                // exception in AndroidJavaException.
                throw ex.InnerException;
            }
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(BindingFlags.InvokeMethod | BindingFlags.Instance, methodName, Unwrap(args));
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(BindingFlags.InvokeMethod | BindingFlags.Instance, methodName, Unwrap(args)));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Wrap<T>(Invoke(BindingFlags.GetField | BindingFlags.Static, fieldName, null));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(FindClass(className), null)
        {
        }
    }

    /// <summary>
    /// Java calls the interface's methods through Invoke, which calls this proxy's own method of
    /// that name, private ones too.
    /// </summary>
    public class AndroidJavaProxy
    {
        /// <summary>
        /// javaInterface is ignored in this stub; Unity resolves it as a Java class and fails if it
        /// is missing.
        /// </summary>
        public AndroidJavaProxy(string javaInterface)
        {
        }

        public virtual object Invoke(string methodName, object[] args)
        {
            return GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(this, args);
        }
    }
}
