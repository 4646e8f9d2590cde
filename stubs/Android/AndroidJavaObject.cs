// Stand-in for Unity's UnityEngine.AndroidJavaObject: routes calls to the stand-in Android plugins in Stubs.Android.
using System;
using Stubs.Android;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string className;
        private readonly AndroidPlugins.Handler plugin;

        // Throws when no plugin of that class is present, as on a device without the plugin.
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            plugin = AndroidPlugins.Find(className);
            if (plugin == null)
                throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public void Call(string methodName, params object[] args) => plugin(className, false, methodName, args ?? new object[0]);

        public void CallStatic(string methodName, params object[] args) => plugin(className, true, methodName, args ?? new object[0]);
    }
}
