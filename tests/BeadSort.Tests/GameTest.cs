/*
 * Gives each game test a known starting point. The constructor resets static engine and game
 * state, runs the example host's setup and then starts collecting error and exception log
 * messages, which most tests check are empty at the end. Launch, Run, Find and Click drive the
 * host loop and reach objects by hierarchy path. They fail the test with that path when an object
 * is missing or a button is not interactable. All this state is static and shared, so the assembly
 * attribute turns off parallel runs and test classes run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BeadSort;
using BeadSort.StageLv.Mono;
using BeadSortExample;
using UBDA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BeadSort.Tests
{
    // Each test starts from a reset engine and a fresh save, with the example host's setup.
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// OnLog fills this from the constructor onward. Dispose unhooks the handler, so a finished
        /// test does not collect messages from later tests.
        /// </summary>
        protected readonly List<string> errors = new List<string>();

        protected GameTest()
        {
            FusionMgr.Context.isVaild = false;
            FusionMgr.Context.onJumpOut = null;
            // Reflection sets the non-public nested TrialSwichBS.switchIndex to 3 before every
            // test, so no test inherits the value an earlier one left.
            typeof(StageCtrler).GetNestedType("TrialSwichBS", BindingFlags.NonPublic)
                .GetField("switchIndex").SetValue(null, 3);
            // A vibration still marked as running from an earlier test is cleared, so it cannot
            // swallow this test's first vibration.
            typeof(AndroidVibrateCtrler).GetField("isVibrating", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // Clears the analytics statics before Host.Setup builds the new game, so handlers from
            // the previous game's GameMgr are dropped first.
            ResetUbda();
            Host.Setup(null);
            // Subscribed last, so anything logged during the reset and setup is not counted.
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            // Warnings and plain logs are ignored, and only the message text is kept, without the
            // stack trace.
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
            // Fails with the path here rather than with a NullReferenceException at the first use.
            Assert.True(go != null, "not found: " + path);
            return go;
        }

        /// <summary>
        /// GetComponent may return null if the object lacks T, and this helper does not check for
        /// that.
        /// </summary>
        protected static T Find<T>(string path) { return Find(path).GetComponent<T>(); }

        protected static void Click(string path)
        {
            var btn = Find<Button>(path);
            // onClick.Invoke bypasses the button's state, so this check is what makes clicking a
            // disabled button fail the test.
            Assert.True(btn.interactable, "not interactable: " + path);
            btn.onClick.Invoke();
        }

        protected static void SetSave(string key, int value) { PlayerPrefs.SetInt(key, value); }

        // 分析的静态部分：每个 GameMgr 都往 Sender 和 UIButton 的静态事件上挂处理器，融合模式还给事件名加前缀
        internal static void ResetUbda()
        {
            typeof(Sender).GetField("onUbdaEventSend", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            UIButton.ec = new EventCenter<UIButton.Event>();
            // Visits every public static Sender field in UbdaEvents' nested types and in
            // TopUbdaEvents.
            foreach (var t in typeof(UbdaEvents).GetNestedTypes().Append(typeof(TopUbdaEvents)))
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var msg = ((Sender)f.GetValue(null)).msg;
                    // Strips "BS" pairs from the front of lv1e while any remain, and drops two
                    // characters from lv1c on each pass; for example "BSBSx" becomes "x" after two
                    // passes. Only lv1e is tested for the prefix.
                    while (msg.lv1e.StartsWith("BS")) { msg.lv1e = msg.lv1e.Substring(2); msg.lv1c = msg.lv1c.Substring(2); }
                }
        }

        // 区域收下每颗同色珠子（宿主发出的物理消息），关卡结束
        protected static void FinishStage()
        {
            var stage = UnityEngine.Object.FindObjectOfType<Stage>();
            var areas = stage.containerRoot.GetComponentsInChildren<Area>();
            // Each bead goes to the first area whose configured colour matches its own; First
            // throws if a bead's colour has no area.
            foreach (var bead in stage.containerRoot.GetComponentsInChildren<Bead>())
                areas.First(a => a.cfg.color == bead.cfg.color).gameObject.SendMessage("OnTriggerEnter", bead.colliders[0]);
        }
    }
}
