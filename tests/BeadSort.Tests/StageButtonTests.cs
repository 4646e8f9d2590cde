/*
 * Drives the stage page buttons from saves that start at stage 2. Skip asks for a reward video,
 * then moves on without a star. Options opens and closes its popup. Retry asks for an interstitial
 * and reloads the same stage from zero. Vibrate flips the setting, its saved value and the button
 * colour. VideoCalls counts recorded SDK calls by method name, and AssertButtons checks that skip,
 * retry and vibrate are locked or unlocked together.
 */
using System.Linq;
using System.Reflection;
using BeadSort.StageLv.Mono;
using BeadSort.UI;
using Stubs.Android;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BeadSort.Tests
{
    // 关卡页按钮：跳过、选项、重玩、振动（存档从第2关开始，避开新手引导）
    public class StageButtonTests : GameTest
    {
        const string Page = "Canvas/UIRoot/StagePage(Clone)";
        const string Skip = Page + "/BtmBtns/SkipBtn", Opt = Page + "/OptionBtn";
        const string Retry = Page + "/OptContent/RetryBtn", Vibrate = Page + "/OptContent/VibrateGrp/VibrateBtn";

        static StagePage PageUI => Find<StagePage>(Page);
        /// <summary>
        /// Counts every matching call recorded so far.
        /// </summary>
        static int VideoCalls(string method) => UnionSdkUtils.Calls.Count(c => c.Method == method);
        static Stage StageObj => Object.FindObjectOfType<Stage>();

        static void AssertButtons(bool interactable)
        {
            Assert.Equal(interactable, PageUI.skipBtn.interactable);
            Assert.Equal(interactable, PageUI.retryBtn.interactable);
            Assert.Equal(interactable, PageUI.vibrateBtn.interactable);
        }

        [Fact]
        public void Skip_asks_a_reward_video_then_plays_the_next_stage_without_a_star_and_a_special_stage_returns()
        {
            SetSave("curStage_I", 1);
            SetSave("starCount_I", 4);
            SetSave("FkbzCtrler.lvIndex_I", 2); // 伴生游戏已玩完：有星级和特殊关卡
            // Buttons are locked at the start of a stage: still locked 1.5 s after launch and
            // unlocked by 5 s.
            Launch(1.5f);
            Assert.Equal("第2关", Find<Text>(Page + "/Top/LvTxt").text);
            AssertButtons(false);
            Run(3.5f);
            AssertButtons(true);

            Click(Skip);
            // The click records the reward-video call at once, but the stage index changes only
            // after a short run: 1 right after the click, 2 by 0.2 s.
            Assert.Equal(1, VideoCalls("showRewardVideo"));
            Assert.Equal(1, Game.data.curStage.Value);
            Run(0.2f);
            // 跳过先结束当前关卡，再载入下一关
            Assert.Equal(2, Game.data.curStage.Value);
            // The star count stays at 4, so skipping earns no star.
            Assert.Equal(4, Game.data.starCount.Value);
            Assert.Equal("第3关", Find<Text>(Page + "/Top/LvTxt").text);
            AssertButtons(false);
            // With four stars, every image from the fifth on stays black.
            Assert.All(PageUI.star5Imgs.Skip(4), img => Assert.Equal(Color.black, img.color));
            Run(3);
            AssertButtons(true);

            // 第5颗星 → 特殊关卡 → 跳过回到普通关卡，关卡号不变
            FinishStage();
            // Finishing the stage makes five stars, after which the test expects SpStageAskPanel;
            // its AdBtn leads into the special stage.
            Run(6);
            Click("Canvas/UIRoot/SpStageAskPanel(Clone)/Box/AdBtn");
            Run(4);
            Assert.Equal("特殊关卡", Find<Text>(Page + "/Top/LvTxt").text);
            Click(Skip);
            Run(0.2f);
            // Index 3 shows as 第4关, the stage after the one finished before the special stage.
            Assert.Equal(3, Game.data.curStage.Value);
            Assert.Equal("第4关", Find<Text>(Page + "/Top/LvTxt").text);
            Assert.Empty(errors);
        }

        [Fact]
        public void Options_button_opens_and_closes_the_popup()
        {
            SetSave("curStage_I", 1);
            Launch();
            var popup = PageUI.optContent;
            Assert.False(popup.activeSelf);
            Click(Opt);
            Assert.True(popup.activeSelf);
            Assert.True(Find(Retry).activeInHierarchy && Find(Vibrate).activeInHierarchy);
            Click(Opt);
            Assert.False(popup.activeSelf);
            Assert.Empty(errors);
        }

        [Fact]
        public void Retry_asks_a_full_screen_video_then_reloads_the_same_stage()
        {
            SetSave("curStage_I", 1);
            Launch();
            var bead = StageObj.containerRoot.GetComponentsInChildren<Bead>()[0];
            StageObj.containerRoot.GetComponentsInChildren<Area>().First(a => a.cfg.color == bead.cfg.color)
                .gameObject.SendMessage("OnTriggerEnter", bead.colliders[0]);
            // Counting one bead first lifts the bar above zero, so the reset after the retry can
            // be seen.
            Assert.True(PageUI.pcsSld.value > 0);

            Click(Opt);
            Click(Retry);
            // The retry records one interstitial call.
            Assert.Equal(1, VideoCalls("showInterstitial"));
            Run(0.2f);
            Assert.Equal(1, Game.data.curStage.Value);
            Assert.Equal("第2关", Find<Text>(Page + "/Top/LvTxt").text);
            // The index stays 1 and the bar starts again from zero.
            Assert.Equal(0, PageUI.pcsSld.value);
            AssertButtons(false);
            Run(3);
            AssertButtons(true);
            var beads = StageObj.containerRoot.GetComponentsInChildren<Bead>();
            Assert.Equal(Game.stage.GetCurConfig().totleBeadCount, beads.Length);
            // The reload spawns the full bead count, with none left counted as Correct.
            Assert.DoesNotContain(beads, b => b.state == Bead.State.Correct);
            Assert.Empty(errors);
        }

        [Fact]
        public void Vibrate_flips_vibration_and_the_button_colour()
        {
            SetSave("curStage_I", 1);
            Launch();
            Click(Opt);
            var img = PageUI.vibrateBtn.targetGraphic;
            // Vibration starts on, shown by a white button.
            Assert.True(PlatformTools.isVibrate);
            Assert.Equal(Color.white, img.color);
            Click(Vibrate);
            Assert.False(PlatformTools.isVibrate);
            // The new setting is saved at once, as 0 under isVibrate_B.
            Assert.Equal(0, PlayerPrefs.GetInt("isVibrate_B"));
            Assert.Equal(Color.black, img.color);
            Run(0.1f);
            // n is taken after a short run, so every earlier vibration is already recorded.
            int n = SystemUtils.Patterns.Count;
            Click(Opt);
            Run(0.1f);
            // With vibration off, clicking the options button adds no pattern.
            Assert.Equal(n, SystemUtils.Patterns.Count);
            Click(Opt);
            Click(Vibrate);
            Assert.True(PlatformTools.isVibrate);
            Assert.Equal(Color.white, img.color);
            // 按钮自身的振动在切换之后，所以打开时就振动
            Assert.Equal(n + 1, SystemUtils.Patterns.Count);
            Assert.Empty(errors);
        }
    }
}
