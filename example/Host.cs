// The host: does the engine's part (scenes, frames, PlayerPrefs file) and plays the companion game; the game runs itself.
using System;
using System.IO;
using Assets.Scripts.Building;
using BeadSort.StageLv.Mono;
using Stubs.Bms;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BeadSortExample
{
    public static class Host
    {
        /// <summary>
        /// One frame of game time. Run steps the engine by this fixed amount, 30 steps per game
        /// second.
        /// </summary>
        public const float FrameTime = 1f / 30;
        /// <summary>
        /// Name of the active scene after the previous step. It lets Run react to BuildingMain only
        /// on the step it becomes active, not on every step it stays active.
        /// </summary>
        static string lastActiveScene;

        // 登记场景并设置存档文件；keepPrefs 为 true 时模拟重启（存档保留）
        public static void Setup(string prefsPath, bool keepPrefs = false)
        {
            EngineHost.Reset(keepPrefs);
            // 重置销毁了共享的 ddol 对象：像新进程一样，不留指向它的单例
            if (DDOL.HasInstance) DDOL.Instance.Dispose();
            PlayerPrefs.filePath = prefsPath;
            // Every .json file under the Scenes folder next to the executable is registered under
            // its file name without extension, so Scenes/index.json becomes the scene that Start
            // loads by default.
            foreach (var f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Scenes"), "*.json"))
                EngineHost.RegisterScene(Path.GetFileNameWithoutExtension(f), f);
            // Cleared so that, after a fresh setup, reaching BuildingMain counts as a new entry.
            lastActiveScene = null;
            // 分析后台指向本机的替身服务器
            BeadSort.UBDASubCtrlers.BMSCtrler.baseUrl = BmsServer.Start().TrimEnd('/');
        }

        public static void Start(string scene = "index")
        {
            SceneManager.LoadScene(scene);
        }

        // 按游戏的 30 帧运行；伴生游戏（BuildingMain）加载后，替它完成关卡并返回
        public static void Run(float seconds)
        {
            // The frame count is rounded up, with 0.001 taken off so float error cannot add a
            // frame. Run(10) gives 300 - 0.001 = 299.999, which rounds up to 300; Run(FrameTime)
            // gives exactly 1.
            int n = Mathf.CeilToInt(seconds / FrameTime - 0.001f);
            for (int i = 0; i < n; i++)
            {
                EngineHost.Step(FrameTime);
                string active = SceneManager.GetActiveScene().name;
                // ChannelConfig.Play runs only on the step where the active scene changes to
                // BuildingMain. While it stays active, lastActiveScene already equals it.
                if (active == "BuildingMain" && lastActiveScene != "BuildingMain")
                {
                    lastActiveScene = active;
                    ChannelConfig.Play();
                }
                else if (active != "BuildingMain") lastActiveScene = active;
            }
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            // The first argument is the run length in seconds. If it is missing or not a number,
            // as when --fusion comes first, 10 seconds are used.
            float seconds = args.Length > 0 && float.TryParse(args[0], out var s) ? s : 10;
            bool fusion = Array.IndexOf(args, "--fusion") >= 0;
            Host.Setup(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"), true);
            Host.Start(fusion ? "FusionDemo" : "index");
            if (fusion)
            {
                // 第一帧后点击演示的珠子按钮，进入搬珠玩法
                Host.Run(Host.FrameTime);
                // The single frame run just before lets the loaded scene's objects exist, since
                // the button is looked up by hierarchy path.
                GameObject.Find("Test/BeadBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            }
            Host.Run(seconds);
            System.Console.WriteLine(EngineHost.Dump());
            // For each Area, counts the Bead components on its spawnPos object and all objects
            // below it.
            foreach (var area in UnityEngine.Object.FindObjectsOfType<Area>())
                System.Console.WriteLine(area.name + ": " + area.spawnPos.GetComponentsInChildren<Bead>().Length + " beads");
        }
    }
}
