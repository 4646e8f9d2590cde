/*
 * Checks start-up from the index scene. The Stage scene ends up active on stage 1, and its vacuum,
 * areas, beads and colour toggles match the current config, with input bound to the vacuum. A
 * second start reads the saved stage. The load page fills its slider before it runs its callback.
 */
using System.Linq;
using BeadSort.StageLv.Mono;
using BeadSort.UI;
using BeadSortExample;
using DG.Tweening;
using InputModule;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace BeadSort.Tests
{
    public class LaunchTests : GameTest
    {
        const string Page = "Canvas/UIRoot/StagePage(Clone)";

        [Fact]
        public void Launch_runs_from_the_index_scene_to_a_ready_first_stage()
        {
            Launch();
            Assert.Equal("Stage", SceneManager.GetActiveScene().name);
            Assert.Equal("第1关", Find<Text>(Page + "/Top/LvTxt").text);
            // All five star images black means no star has been earned on a fresh save.
            Assert.All(Find<StagePage>(Page).star5Imgs, img => Assert.Equal(Color.black, img.color));

            var stage = Object.FindObjectOfType<Stage>();
            Assert.Equal("Default(Clone)", stage.vacuumRoot.GetChild(0).name);
            Assert.Equal(new Vector3(0, 3, 0), stage.vacuumRoot.position);
            var areas = stage.containerRoot.GetComponentsInChildren<Area>();
            var cfg = Game.stage.GetCurConfig();
            Assert.Equal(cfg.areas.Length, areas.Length);
            foreach (var area in areas)
                Assert.Equal(area.cfg.totleSpawnCount, area.spawnPos.GetComponentsInChildren<Bead>().Length);
            // Only areas with at least one bead set get a colour toggle, so areas without bead
            // sets are left out of the expected count.
            int coloured = cfg.areas.Count(a => a.beadSets.Count > 0);
            Assert.Equal(coloured, Find(Page + "/TglRootM").GetComponentsInChildren<Toggle>().Length);

            // 输入已绑定：按下打开吸盘
            var vacuum = stage.vacuumRoot.GetComponentInChildren<Vacuum>();
            // The vacuum's trigger stays off until the pointer goes down.
            Assert.False(vacuum.trg.enabled);
            Find<UIDragInputter>("Canvas/Input").OnPointerDown(new PointerEventData(null));
            Assert.True(vacuum.trg.enabled);
            Assert.Empty(errors);
        }

        [Fact]
        public void A_second_start_continues_from_the_saved_stage()
        {
            Launch();
            // The saved stage is a zero-based index: the value 2 is shown as 第3关 after the
            // restart.
            Game.data.curStage.Value = 2;
            Host.Setup(null, true);
            Launch();
            Assert.Equal("第3关", Find<Text>(Page + "/Top/LvTxt").text);
            Assert.Empty(errors);
        }

        [Fact]
        public void Load_page_fills_its_bar_then_calls_back()
        {
            Launch(0.1f);
            bool called = false;
            // ShowPanel receives the callback as its argument object; the `as` cast gives null if
            // the panel is not a LoadPage.
            var page = Game.ui.ShowPanel(UIName.LoadPage, new TweenCallback(() => called = true)) as LoadPage;
            Host.Run(0.3f);
            // After 0.3 s the bar is part-way and the callback has not run.
            Assert.InRange(page.pcsSld.value, 0.01f, 0.99f);
            Assert.False(called);
            Host.Run(0.3f);
            // By 0.6 s the bar is full and the callback has run, so the fill takes between 0.3 and
            // 0.6 seconds.
            Assert.Equal(1, page.pcsSld.value);
            Assert.True(called);
        }
    }
}
