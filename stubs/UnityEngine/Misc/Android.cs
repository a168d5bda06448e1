// Stand-in for the Unity engine: AndroidJavaObject and AndroidJavaClass (this player is not Android: calls log and return default).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            Debug.LogWarning("AndroidJavaObject " + className + "." + fieldName + ": not on Android");
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.LogWarning("AndroidJavaObject " + className + "." + methodName + "(): not on Android");
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
