/*
 * Checks debug and demo tools outside the normal game flow: DebugPanel, the IMGUI DemoOption menu,
 * BeadSpawn, and StageTest building a stage without GameMgr. The host loads scenes and creates the
 * objects these components expect. EngineHost.Step advances one frame so that their per-frame work
 * runs before the asserts. Opt exposes DemoOption's config and row layout so that the layout
 * numbers can be checked.
 */
using System;
using System.Linq;
using BeadSort.Demo;
using BeadSort.StageLv.Mono;
using BeadSort.UI;
using BeadSortExample;
using InputModule;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace BeadSort.Tests
{
    // 调试面板、DemoOption 菜单与两个演示组件，由宿主像场景一样搭好它们要的对象
    public class ToolTests : GameTest
    {
        [Fact]
        public void Debug_panel_runs_its_buttons_logs_errors_clears_and_closes()
        {
            int hits = 0;
            // The panel puts Close and Clear before the buttons passed in.
            DebugPanel.Awake(new DebugPanel.BtnConfig("Hit", () => hits++),
                new DebugPanel.BtnConfig("Boom", () => throw new InvalidOperationException("boom")));
            var root = Find("DebugPanel");
            Assert.Equal(999, root.GetComponent<Canvas>().sortingOrder);
            var log = Find<Text>("DebugPanel/sv/vp/ct/txt");
            // Finds a button by its label text.
            Button Btn(string name) => root.transform.Find("btns").GetComponentsInChildren<Button>()
                .Single(b => b.GetComponentInChildren<Text>().text == name);
            Assert.Equal(new[] { "Close", "Clear", "Hit", "Boom" },
                root.transform.Find("btns").GetComponentsInChildren<Button>().Select(b => b.GetComponentInChildren<Text>().text));

            Btn("Hit").onClick.Invoke();
            Assert.Equal(1, hits);
            // Each tap writes a ">>" line before the action and a "<<" line after it.
            Assert.Equal("\n>>[Btn][Tap]Hit\n<<[Btn][Tap]Hit\n", log.text);
            Btn("Boom").onClick.Invoke();
            // An exception in a button is logged with its message, and the closing "<<" line is
            // still written.
            Assert.Contains("[Error]Boom\n", log.text);
            Assert.Contains("boom", log.text);
            Assert.EndsWith("<<[Btn][Tap]Boom\n", log.text);
            DebugPanel.Log("note");
            Assert.EndsWith("note\n", log.text);

            Btn("Clear").onClick.Invoke();
            // Clear wipes the log, and only Clear's own closing line remains.
            Assert.Equal("<<[Btn][Tap]Clear\n", log.text);
            Btn("Close").onClick.Invoke();
            Assert.False(root.activeSelf);
            // 再次调用只重新显示，不再加按钮
            DebugPanel.Awake(new DebugPanel.BtnConfig("More", () => { }));
            // A second Awake shows the panel again but ignores the new button, so four buttons
            // remain.
            Assert.True(root.activeSelf);
            Assert.Equal(4, root.transform.Find("btns").GetComponentsInChildren<Button>().Length);
            // 面板跨场景保留
            Host.Start("BuildingMain");
            EngineHost.Step(Host.FrameTime);
            // Unity's overloaded equality treats a destroyed object as null, so this shows the
            // panel survived the scene load.
            Assert.True(root != null);
            Assert.Empty(errors);
        }

        [Serializable]
        public class Inner { [Header("速度")] [Range(1, 3)] public float speed = 2; public bool on; }
        [Serializable]
        public class Cfg : DemoOption<Cfg>.ConfigBase
        {
            [Header("名字")] public string title = "a";
            public bool flag;
            [Range(0, 9)] public int count = 1;
            public int noRange;
            public Vector3 pos;
            public Inner inner = new Inner();
            /// <summary>
            /// The menu lists only title, flag, count and the nested Inner fields; noRange, pos and
            /// this Transform get no row.
            /// </summary>
            public Transform notSerializable;
        }
        public class Opt : DemoOption<Cfg>
        {
            public Cfg Config { get { return c; } }
            public string[] Rows { get { return datas.Select(d => d.name + "|" + d.typeFullName).ToArray(); } }
            public Rect RowRect(int i) { return datas[i].rect; }
            public Rect CtrlRect(int i) { return datas[i].cpmRect; }
        }

        [Fact]
        public void Demo_option_lays_out_one_row_per_field_and_restart_keeps_the_config()
        {
            // gConfig is static, so it is cleared here to keep a config from earlier tests out of
            // this one.
            DemoOption<Cfg>.gConfig = null;
            Host.Start("BuildingMain");
            EngineHost.Step(Host.FrameTime);
            var opt = new GameObject("Opt").AddComponent<Opt>();
            EngineHost.Step(Host.FrameTime);
            // A Header text replaces the field name. A nested class gets an indented label row,
            // followed by rows for its own fields.
            Assert.Equal(new[] { "名字|System.String", "flag|System.Boolean", "count|System.Int32",
                "  [inner]|UnityEngine.GUI.Label", "速度|System.Single", "on|System.Boolean" }, opt.Rows);
            // 750 宽：行高 37.5、间距 37.5、行距 18.75；标签左半格，控件同行右半格
            Assert.Equal(new Rect(37.5f, 93.75f, 318.75f, 37.5f), opt.RowRect(0));
            // With a width of 750 the unit is 37.5. The label width is (750 − 3·37.5)/2 = 318.75,
            // and the control starts at 37.5 + 318.75 + 37.5 = 393.75. The first row's y is 2·37.5
            // + 18.75.
            Assert.Equal(new Rect(393.75f, 93.75f, 318.75f, 37.5f), opt.CtrlRect(0));
            // The row pitch is 37.5 + 18.75 = 56.25, so row 5 sits at 375.
            Assert.Equal(93.75f + 56.25f * 5, opt.RowRect(5).y);
            // 超出屏幕时行移入滚动视图坐标（去掉左边距和两个上边距）
            Screen.height = 300;
            try
            {
                var sv = new GameObject("Sv").AddComponent<Opt>();
                EngineHost.Step(Host.FrameTime);
                // x 37.5 becomes 0, and y 93.75 loses the two 37.5 top margins.
                Assert.Equal(new Rect(0, 18.75f, 318.75f, 37.5f), sv.RowRect(0));
                Object.Destroy(sv.gameObject);
            }
            finally { Screen.height = 1334; }

            opt.Config.count = 7;
            opt.Config.inner.speed = 3;
            // 菜单关着时只画 Option：按 Restart 不起作用，打开菜单后才重开场景
            EngineHost.PressGUIButton("Restart");
            EngineHost.Step(Host.FrameTime);
            Assert.Null(DemoOption<Cfg>.gConfig);
            EngineHost.PressGUIButton("Option");
            EngineHost.Step(Host.FrameTime);
            // Once the menu is open the config is stored in gConfig, and on the next frame the
            // scene reloads and destroys opt.
            Assert.Same(opt.Config, DemoOption<Cfg>.gConfig);
            EngineHost.Step(Host.FrameTime);
            Assert.True(opt == null);
            var again = new GameObject("Opt").AddComponent<Opt>();
            // A new Opt takes the stored config, so the edited values carry over.
            Assert.Equal(7, again.Config.count);
            Assert.Equal(3, again.Config.inner.speed);
            DemoOption<Cfg>.gConfig = null;
            Assert.Empty(errors);
        }

        [Fact]
        public void Bead_spawn_moves_each_bead_to_the_target_then_releases_it()
        {
            var spawn = new GameObject("Spawn").AddComponent<BeadSpawn>();
            spawn.transform.position = new Vector3(0, 5, 0);
            spawn.pfb = Resources.Load<GameObject>("Prefab/Bead/Ball");
            spawn.target = new GameObject("Target").transform;
            spawn.target.position = new Vector3(2, 0, 1);
            spawn.count = 2;
            spawn.interval = 0.1f;
            spawn.time = 0.5f;
            // All fields are set before the first frame, so spawning uses them.
            EngineHost.Step(Host.FrameTime);
            // After one frame there is a single kinematic bead, moved FrameTime/0.5 of the way
            // from spawn to target.
            var first = Object.FindObjectsOfType<Bead>().Single();
            Assert.True(first.GetComponent<Rigidbody>().isKinematic);
            Assert.Equal(Vector3.Lerp(new Vector3(0, 5, 0), new Vector3(2, 0, 1), Host.FrameTime / 0.5f), first.transform.position);

            // One second covers both spawns 0.1 s apart and their 0.5 s moves. Each bead is then
            // at the target, no longer kinematic, with no vertical velocity.
            Host.Run(1);
            // 共生成 count 个
            var beads = Object.FindObjectsOfType<Bead>();
            Assert.Equal(2, beads.Length);
            foreach (var b in beads)
            {
                var rb = b.GetComponent<Rigidbody>();
                Assert.Equal(new Vector3(2, 0, 1), b.transform.position);
                Assert.False(rb.isKinematic);
                Assert.Equal(0, rb.velocity.y);
                Assert.InRange(rb.velocity.magnitude, 0, 10);
            }
            Assert.Empty(errors);
        }

        [Fact]
        public void Stage_test_builds_a_stage_from_its_config_without_the_game()
        {
            Host.Start("Stage");
            EngineHost.Step(Host.FrameTime);
            var stage = Object.FindObjectOfType<Stage>();
            var canvas = new GameObject("Canvas").AddComponent<Canvas>();
            var page = Object.Instantiate(Resources.Load<GameObject>("Prefab/UI/Page/StagePage"), canvas.transform).GetComponent<StagePage>();
            var input = UIMgr.Tools.AddEmptyFullChild("Input", canvas.transform).gameObject.AddComponent<UIDragInputter>();
            // StageTest receives the stage, vacuum, container, page and input directly instead of
            // from a running game.
            var test = new GameObject("StageTest").AddComponent<StageTest>();
            test.cfgJson = Resources.Load<TextAsset>("Config/Config");
            test.stage = stage;
            test.vacuum = Object.Instantiate(Resources.Load<GameObject>("Prefab/Vacuum/Default")).GetComponent<Vacuum>();
            test.container = Object.Instantiate(Resources.Load<GameObject>("Prefab/Container/Container3")).GetComponent<Container>();
            test.stagePage = page;
            test.input = input;
            test.isSpStage = true;
            test.stageIndex = 1;
            Host.Run(3);

            Assert.False(GameMgr.HasInstance);
            // isSpStage shows the special-stage label.
            Assert.Equal("特殊关卡", page.lvTxt.GetComponent<Text>().text);
            Assert.Same(test.vacuum, stage.vacuumRoot.GetComponentInChildren<Vacuum>());
            Assert.Same(test.container, stage.containerRoot.GetComponentInChildren<Container>());
            foreach (var area in test.container.areas)
                Assert.Equal(area.cfg.totleSpawnCount, area.spawnPos.GetComponentsInChildren<Bead>().Length);
            Assert.Equal(3, page.itemMRoot.GetComponentsInChildren<Toggle>().Length);
            Assert.Equal(new Vector3(0, 3, 0), stage.vacuumRoot.position);
            // The vacuum trigger stays off until a pointer-down reaches the drag inputter.
            Assert.False(test.vacuum.trg.enabled);
            input.OnPointerDown(new PointerEventData(null));
            Assert.True(test.vacuum.trg.enabled);
            Assert.Empty(errors);
        }
    }
}
