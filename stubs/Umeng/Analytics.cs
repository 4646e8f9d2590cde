// Stand-in for the Umeng analytics SDK's Umeng.Analytics: records the events it is given and whether it was started.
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
        public static bool Started;

        static Analytics()
        {
            EngineHost.OnReset += () =>
            {
                Events.Clear();
                Started = false;
            };
        }

        public static void SetLogEncryptEnabled(bool value) { }

        public static void SetLogEnabled(bool value) { }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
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
