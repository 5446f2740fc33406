// Plain stand-in for the Unity engine's UnityEngine API (Unity is the host and is not rebuilt),
// used to build and run the SDK outside Unity. No Java runs here: calls return defaults and never throw.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public T Call<T>(string methodName, params object[] args) { return default(T); }

        public void Call(string methodName, params object[] args)
        {
            Console.Out.WriteLine("[AndroidJavaObject] " + className + "." + methodName);
        }

        public T GetStatic<T>(string fieldName) { return default(T); }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNI
    {
        public static IntPtr FindClass(string name) { return IntPtr.Zero; }
        public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) { return IntPtr.Zero; }
        public static string GetStaticStringField(IntPtr clazz, IntPtr fieldID) { return null; }
    }
}
