// Stand-in for the Umeng analytics SDK's Umeng.Analytics: records what it is given.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public sealed class UmengEvent
    {
        public string Id;
        public Dictionary<string, string> Attributes;
        public override string ToString() => Id + " {" + string.Join(", ", Attributes) + "}";
    }

    public static class Analytics
    {
        public static readonly List<UmengEvent> Events = new List<UmengEvent>();
        public static string AppKey;
        public static string ChannelId;
        public static bool Started;
        public static bool LogEnabled;
        public static bool LogEncryptEnabled;

        static Analytics()
        {
            EngineHost.OnReset += () =>
            {
                Events.Clear();
                AppKey = ChannelId = null;
                Started = LogEnabled = LogEncryptEnabled = false;
            };
        }

        public static void SetLogEncryptEnabled(bool value) => LogEncryptEnabled = value;

        public static void SetLogEnabled(bool value) => LogEnabled = value;

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            Started = true;
        }

        // The caller clears and reuses its dictionary, so a copy is kept.
        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            Events.Add(new UmengEvent
            {
                Id = eventId,
                Attributes = attributes == null ? new Dictionary<string, string>() : new Dictionary<string, string>(attributes),
            });
        }
    }
}
