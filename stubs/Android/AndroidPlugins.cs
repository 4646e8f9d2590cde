// Stand-in for the Android side of the plugins: registry of plugin classes, call records, and later-frame UnitySendMessage delivery.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Stubs.Android
{
    public enum VideoOutcome { Complete, Fail, CloseEarly, Throw }

    public sealed class AndroidCall
    {
        public string Method;
        public object[] Args;
        public override string ToString() =>
            Method + "(" + string.Join(", ", Args.Select(a => a is Array arr ? "[" + string.Join(",", arr.Cast<object>()) + "]" : a + "")) + ")";
    }

    // A UnitySendMessage the plugin sent, queued until its frame.
    public sealed class AndroidMessage
    {
        public string Target;
        public string Method;
        public string Arg;
    }

    public static class AndroidPlugins
    {
        public delegate void Handler(string className, bool isStatic, string method, object[] args);

        private static readonly Dictionary<string, Handler> plugins = new Dictionary<string, Handler>
        {
            { UnionSdkUtils.ClassName, UnionSdkUtils.Invoke },
            { Unity2Android.ClassName, Unity2Android.Invoke },
            { SystemUtils.ClassName, SystemUtils.Invoke },
        };
        private static readonly HashSet<string> absent = new HashSet<string>();

        private sealed class Pending
        {
            public long due;
            public AndroidMessage msg;
        }
        private static readonly List<Pending> queue = new List<Pending>();
        // Advanced by the runner's LateUpdate, so anything queued during a frame is due on a later frame.
        private static long tick;
        private static AndroidPluginRunner runner;

        static AndroidPlugins()
        {
            EngineHost.OnReset += Reset;
        }

        private static void Reset()
        {
            absent.Clear();
            queue.Clear();
        }

        // Removes (or restores) a plugin, as on a build without it; reset restores all.
        public static void SetPresent(string className, bool present)
        {
            if (present) absent.Remove(className);
            else absent.Add(className);
        }

        static bool IsPresent(string className) => plugins.ContainsKey(className) && !absent.Contains(className);

        internal static Handler Find(string className) => IsPresent(className) ? plugins[className] : null;

        internal static Exception NoSuchMethod(string className, bool isStatic, string method) =>
            new Exception("java.lang.NoSuchMethodError: no " + (isStatic ? "static" : "non-static") + " method " + className + "." + method);

        // Queues messages to the named object, one per later frame, in order.
        internal static void Send(string target, string arg, params string[] methods)
        {
            if (!runner)
            {
                var go = new GameObject("[AndroidPlugins]") { hideFlags = HideFlags.HideAndDontSave };
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<AndroidPluginRunner>();
            }
            long due = tick + 1;
            foreach (var m in queue) due = Math.Max(due, m.due + 1);
            foreach (var method in methods)
            {
                queue.Add(new Pending { due = due++, msg = new AndroidMessage { Target = target, Method = method, Arg = arg } });
            }
        }

        internal static void Deliver()
        {
            var ready = queue.Where(p => p.due <= tick).ToList();
            foreach (var p in ready)
            {
                queue.Remove(p);
                var go = GameObject.Find(p.msg.Target);
                if (!go)
                {
                    Debug.Log("[AndroidPlugins] no object named " + p.msg.Target + " for " + p.msg.Method);
                    continue;
                }
                go.SendMessage(p.msg.Method, p.msg.Arg);
            }
        }

        internal static void Tick() => tick++;

        // Copies array arguments: callers reuse and change them after the call.
        internal static AndroidCall Record(List<AndroidCall> log, string method, object[] args)
        {
            var call = new AndroidCall
            {
                Method = method,
                Args = args.Select(a => a is Array arr ? arr.Clone() : a).ToArray(),
            };
            log.Add(call);
            return call;
        }
    }

    public class AndroidPluginRunner : MonoBehaviour
    {
        private void Update() => AndroidPlugins.Deliver();
        private void LateUpdate() => AndroidPlugins.Tick();
    }
}
