/*
 * Checks the first-stage guide. The hint text follows the player from holding, to drawing a bead,
 * to releasing, to switching colour. The guide panel goes away at the first end panel and does not
 * come back on stage 2, and a retry in the middle of the guide starts it again at step 1. Hint and
 * FingerShown read the live guide panel, and Banner looks for a recorded showBanner call.
 */
using System.Linq;
using BeadSort.StageLv.Mono;
using BeadSort.UI;
using InputModule;
using Stubs.Android;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace BeadSort.Tests
{
    // 新手引导：第1关的四步提示，首个结算面板结束引导
    public class GuideTests : GameTest
    {
        const string Page = "Canvas/UIRoot/StagePage(Clone)", Guide = "Canvas/UIRoot/GuidePanel(Clone)";

        /// <summary>
        /// Find fails the test when the guide panel is gone, so absence is checked with
        /// GameObject.Find instead.
        /// </summary>
        static string Hint => Find<Text>(Guide + "/InfoTxt").text;
        static bool FingerShown => Find<GuidePanel>(Guide).finger.gameObject.activeSelf;
        /// <summary>
        /// True once any recorded UnionSdkUtils call has the method name showBanner.
        /// </summary>
        static bool Banner => UnionSdkUtils.Calls.Any(c => c.Method == "showBanner");

        // 吸住一颗同色珠子（第2步），松开（第3步），返回手指指向的开关
        static Toggle ToStep3()
        {
            var stage = Object.FindObjectOfType<Stage>();
            var vacuum = stage.vacuumRoot.GetComponentInChildren<Vacuum>();
            var input = Find<UIDragInputter>("Canvas/Input");
            // The bead is picked by the vacuum's current colour so the draw is accepted; First
            // throws if no bead of that colour is in the containers.
            var bead = stage.containerRoot.GetComponentsInChildren<Bead>().First(b => b.cfg.color == vacuum.color);
            // Pointer down comes before the trigger message, so the vacuum is switched on when it
            // touches the bead.
            input.OnPointerDown(new PointerEventData(null));
            vacuum.gameObject.SendMessage("OnTriggerEnter", bead.colliders[0]);
            // A short run gives the guide time to react before the hint is read.
            Run(0.3f);
            Assert.Equal("松开让小球掉落", Hint);

            // 松开，中心空了 → 第3步：手指指向第一个未选中的颜色开关
            input.OnPointerUp(new PointerEventData(null));
            Run(0.3f);
            Assert.Equal("点击切换吸瓶颜色", Hint);
            // The finger is compared with the first toggle that is off, and only along x.
            var tgl = Find(Page + "/TglRootM").GetComponentsInChildren<Toggle>().First(t => !t.isOn);
            Assert.Equal(tgl.transform.position.x, Find(Guide + "/Finger").transform.position.x);
            return tgl;
        }

        [Fact]
        public void Guide_walks_four_steps_on_the_first_stage_and_ends_at_the_end_panel()
        {
            Launch();
            Assert.Equal("按住屏幕用瓶子吸球", Hint);
            var page = Find<StagePage>(Page);
            // During the guide the skip and vibrate button groups are hidden; both are checked
            // again once the end panel has shown.
            Assert.False(page.skipBtn.transform.parent.gameObject.activeSelf);
            Assert.False(page.vibrateBtn.transform.parent.gameObject.activeSelf);
            Assert.False(Banner); // 第1关没有横幅定时器

            var tgl = ToStep3();
            // Setting isOn directly fires the toggle's change event, which the test expects to
            // move the guide to its last step.
            tgl.isOn = true;
            Assert.Equal("把小球分类到相同颜色的区域里吧！", Hint);

            // 首个结算面板：引导结束，按钮组回来，选项弹窗仍关闭，横幅显示
            FinishStage();
            Run(0.1f);
            Assert.Null(GameObject.Find(Guide));
            Assert.True(page.skipBtn.transform.parent.gameObject.activeSelf);
            Assert.True(page.vibrateBtn.transform.parent.gameObject.activeSelf);
            Assert.False(page.optContent.activeSelf);
            Assert.True(Banner);

            // 下一关不再出现引导
            Run(5);
            // The run of five seconds before this lets NextBtn become active, since Click fails on
            // a button that is not interactable.
            Click("Canvas/UIRoot/EndPanel(Clone)/NextBtn");
            Run(2);
            Assert.Equal("第2关", Find<Text>(Page + "/Top/LvTxt").text);
            Assert.Null(GameObject.Find(Guide));
            Assert.True(Find(Page + "/BtmBtns").activeSelf);
            Assert.Empty(errors);
        }

        [Fact]
        public void Retry_in_the_guide_starts_it_again_at_step_1_with_the_finger()
        {
            Launch();
            ToStep3().isOn = true;
            Assert.False(FingerShown);
            // Retries twice, first from step 4 with the options popup opened and then from step 3
            // reached again; each time the guide must restart at step 1 with the finger shown.
            for (int i = 0; i < 2; i++)
            {
                // 第4步后、第3步中重玩：新关卡打开的开关不再推进旧的引导
                if (i == 0) Click(Page + "/OptionBtn"); // 弹窗在重玩后仍开着
                Click(Page + "/OptContent/RetryBtn");
                Run(3.5f);
                Assert.Equal("按住屏幕用瓶子吸球", Hint);
                Assert.True(FingerShown);
                if (i == 0) ToStep3();
            }
            Assert.Empty(errors);
        }
    }
}
