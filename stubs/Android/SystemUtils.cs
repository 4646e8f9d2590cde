// Stand-in for the Android plugin class com.unity.fg.androidsystemutils.SystemUtils (vibration).
using System.Collections.Generic;
using UnityEngine;

namespace Stubs.Android
{
    public static class SystemUtils
    {
        public const string ClassName = "com.unity.fg.androidsystemutils.SystemUtils";

        public static readonly List<AndroidCall> Calls = new List<AndroidCall>();
        // Each PlayVibrate pattern (wait, vibrate, ... in ms), copied at the call.
        public static readonly List<long[]> Patterns = new List<long[]>();

        static SystemUtils()
        {
            EngineHost.OnReset += () =>
            {
                Calls.Clear();
                Patterns.Clear();
            };
        }

        internal static void Invoke(string className, bool isStatic, string method, object[] args)
        {
            if (isStatic || method != "PlayVibrate" || args.Length != 2 || !(args[0] is long[]) || !(args[1] is int))
                throw AndroidPlugins.NoSuchMethod(className, isStatic, method);
            var call = AndroidPlugins.Record(Calls, method, args);
            Patterns.Add((long[])call.Args[0]);
        }
    }
}
