// Stand-in for Unity's static services (Time, Screen, Application, Debug, Input, SystemInfo, JsonUtility, Physics, Gizmos, GUI, Handheld): plain held values.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    // The host's frame loop sets these, and the engine reset zeroes them.
    public static class Time
    {
        public static float deltaTime { get; set; }
        public static float time { get; set; }
        public static int frameCount { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 750;
        public static int height { get; set; } = 1334;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.standin.beadsort";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying { get; set; } = true;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
            => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    // Each call writes one line to stdout and raises Application.logMessageReceived.
    public static class Debug
    {
        public static void Log(object message) => Write(Text(message), "", LogType.Log);
        public static void LogWarning(object message) => Write(Text(message), "", LogType.Warning);
        public static void LogError(object message) => Write(Text(message), Environment.StackTrace, LogType.Error);

        public static void LogException(Exception exception)
            => Write(exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message,
                exception?.StackTrace ?? "", LogType.Exception);

        private static string Text(object message) => message == null ? "Null" : message.ToString();

        private static void Write(string condition, string stackTrace, LogType type)
        {
            string prefix = type switch
            {
                LogType.Error or LogType.Exception or LogType.Assert => "[Error] ",
                LogType.Warning => "[Warning] ",
                _ => "",
            };
            System.Console.Out.WriteLine(prefix + condition);
            Application.RaiseLog(condition, stackTrace, type);
        }
    }

    // No mouse: the host delivers presses as pointer events, so no button is ever held.
    public static class Input
    {
        public static bool GetMouseButton(int button) => false;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "standin-device-7f3a9c21e5b84d06";
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
    }

    public static class Handheld
    {
        /// <summary>
        /// Has an empty body, so nothing happens; Unity's Handheld.Vibrate vibrates the device on
        /// handheld platforms.
        /// </summary>
        public static void Vibrate() { }
    }

    // Serializes public fields and [SerializeField] private fields, no properties, as Unity's JsonUtility does.
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = CreateOptions(false);
        private static readonly JsonSerializerOptions prettyOptions = CreateOptions(true);

        private static JsonSerializerOptions CreateOptions(bool indented)
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(FieldsOnly);
            return new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = indented,
                AllowTrailingCommas = true,
                TypeInfoResolver = resolver,
            };
        }

        private static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                var member = info.Properties[i].AttributeProvider;
                if (member is PropertyInfo || (member is FieldInfo f && f.IsDefined(typeof(NonSerializedAttribute), false)))
                    info.Properties.RemoveAt(i);
            }
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            for (var t = info.Type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(flags | BindingFlags.DeclaredOnly))
                {
                    if (f.IsPublic || f.GetCustomAttribute<SerializeField>() == null) continue;
                    var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = o => f.GetValue(o);
                    p.Set = (o, v) => f.SetValue(o, v);
                    info.Properties.Add(p);
                }
            }
        }

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
        public static object FromJson(string json, Type type) => JsonSerializer.Deserialize(json, type, options);
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? prettyOptions : options);
    }

    // Holds the colour; DrawLine records each segment so a test can read what was drawn.
    public static class Gizmos
    {
        static Gizmos() { EngineHost.OnReset += () => { lines.Clear(); lineColors.Clear(); color = Color.white; }; }

        public static Color color { get; set; } = Color.white;
        public static readonly List<(Vector3 from, Vector3 to)> lines = new List<(Vector3 from, Vector3 to)>();
        public static readonly List<Color> lineColors = new List<Color>();

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            lines.Add((from, to));
            lineColors.Add(color);
        }
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle();
        public GUIStyle label = new GUIStyle();
        public GUIStyle box = new GUIStyle();
        public GUIStyle textField = new GUIStyle();
        public GUIStyle toggle = new GUIStyle();
    }

    // Immediate-mode GUI with nothing drawn: controls hand back the value they were given.
    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();

        public static void Label(Rect position, string text) { }
        public static void Box(Rect position, string text) { }
        internal static readonly List<string> presses = new List<string>();
        /// <summary>
        /// Returns true only when a press with exactly this text has been queued in presses, using
        /// up one such entry per call; Unity's GUI.Button reports a real click on the control
        /// instead.
        /// </summary>
        public static bool Button(Rect position, string text) => presses.Remove(text);
        public static bool Toggle(Rect position, bool value, string text) => value;
        public static string TextField(Rect position, string text) => text;
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => value;

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect,
            bool alwaysShowHorizontal, bool alwaysShowVertical) => scrollPosition;

        public static void EndScrollView() { }
    }
}
