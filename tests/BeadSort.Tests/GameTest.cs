using System;
using System.Collections.Generic;
using System.Reflection;
using BeadSort;
using BeadSortExample;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BeadSort.Tests
{
    // Each test starts from a reset engine and a fresh save, with the example host's setup.
    public abstract class GameTest : IDisposable
    {
        protected readonly List<string> errors = new List<string>();

        protected GameTest()
        {
            FusionMgr.Context.isVaild = false;
            FusionMgr.Context.onJumpOut = null;
            typeof(StageCtrler).GetNestedType("TrialSwichBS", BindingFlags.NonPublic)
                .GetField("switchIndex").SetValue(null, 3);
            Host.Setup(null);
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception) errors.Add(condition);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
        }

        protected static GameMgr Game { get { return GameMgr.Instance; } }

        // 从 index 场景启动，运行到关卡就绪
        protected void Launch(float seconds = 5)
        {
            Host.Start();
            Host.Run(seconds);
        }

        protected static void Run(float seconds) { Host.Run(seconds); }

        protected static GameObject Find(string path)
        {
            var go = GameObject.Find(path);
            Assert.True(go != null, "not found: " + path);
            return go;
        }

        protected static T Find<T>(string path) { return Find(path).GetComponent<T>(); }

        protected static void Click(string path)
        {
            var btn = Find<Button>(path);
            Assert.True(btn.interactable, "not interactable: " + path);
            btn.onClick.Invoke();
        }

        protected static void SetSave(string key, int value) { PlayerPrefs.SetInt(key, value); }
    }
}
