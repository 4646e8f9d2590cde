/*
 * Drives the bead game through the companion (fkbz) flow. After every five finished stages the
 * game hands a level to the companion, and when the companion finishes the game must return to the
 * Stage scene. Watch records the handoff state each time a companion level finishes and counts
 * OnProjectReturn events; AssertBack then checks the state after the return. The second test
 * starts from a save left inside the companion.
 */
using System.Collections.Generic;
using Assets.Scripts.Building;
using BeadSort.UI;
using Stubs.Android;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace BeadSort.Tests
{
    // 伴生游戏（fkbz）的跳转与返回
    public class CompanionTests : GameTest
    {
        const string Page = "Canvas/UIRoot/StagePage(Clone)";
        const string End = "Canvas/UIRoot/EndPanel(Clone)";
        const string Fkbz = "Canvas/UIRoot/FkbzTrialPanel(Clone)";
        const string Trial = "Canvas/UIRoot/TrialPanel(Clone)";

        readonly List<string> handOffs = new List<string>();
        int returns;

        /// <summary>
        /// Reads the saved FkbzCtrler.isPlaying flag, which defaults to false when nothing is
        /// stored.
        /// </summary>
        static bool SavedPlaying => new LocalStorageBool("FkbzCtrler.isPlaying", false).Value;

        // 像伴生游戏一样旁观：它的关卡完成时，记下交给它的关卡和游戏此刻的状态
        void Watch()
        {
            // Each entry records the companion level and the game's state when that level
            // finishes, e.g. "0 BuildingMain False False True": game inactive, banner hidden,
            // isPlaying saved.
            ChannelConfig.OnBuildingFinish += lv => handOffs.Add(
                $"{lv} {SceneManager.GetActiveScene().name} {Game.gameObject.activeSelf} {UnionSdkUtils.BannerVisible} {SavedPlaying}");
            Game.ec.On(GameEvent.OnProjectReturn, _ => returns++);
        }

        // 回到珠子关卡：激活、横幅、当前关重新开在 Stage 场景
        void AssertBack(int lvIndex, int rounds, int stage)
        {
            Assert.Equal(lvIndex, Game.fkbz.lvIndex.Value);
            Assert.False(SavedPlaying);
            Assert.Equal(rounds, returns);
            Assert.Equal(rounds, handOffs.Count);
            Assert.True(Game.gameObject.activeSelf);
            Assert.True(UnionSdkUtils.BannerVisible);
            Assert.Equal("Stage", SceneManager.GetActiveScene().name);
            // Five stages are finished per round, so curStage equals 5 × rounds.
            Assert.Equal(5 * rounds, Game.data.curStage.Value);
            Assert.Equal(stage, Game.stage.usingCfg.index);
            // The label counts from one, so stage index 5 shows 第6关.
            Assert.Equal($"第{stage + 1}关", Find<Text>(Page + "/Top/LvTxt").text);
        }

        /// <summary>
        /// True while the five-star row on StagePage is visible.
        /// </summary>
        static bool StarRow => Find<StagePage>(Page).star5Imgs[0].transform.parent.gameObject.activeSelf;

        [Fact]
        public void Two_companion_rounds_through_the_trial_button_each_hand_over_and_return_once()
        {
            Launch();
            Watch();
            FkbzTrialPanel bar = null;
            for (int round = 1; round <= 2; round++)
            {
                for (int pass = 1; pass <= 5; pass++)
                {
                    // 每关之后：结束面板，然后 fkbz 试用面板（按伴生关卡选图）和通关进度；无星级行
                    FinishStage();
                    Run(5.5f);
                    bar = Game.ui.GetPanel<FkbzTrialPanel>(UIName.FkbzTrialPanel);
                    Assert.False(StarRow);
                    Assert.Same(bar.sps[round - 1], bar.frameImg.sprite);
                    if (pass == 5) break;
                    // After pass p the progress lies between (p - 0.5)/5 and p/5; for pass 2 that
                    // is 0.3 to 0.4.
                    Assert.InRange(bar.pcsSld.value, (pass - 0.5f) / 5, pass / 5f);
                    Assert.False(bar.trialBtn.gameObject.activeSelf);
                    // 到第 4 关（序号 3）时皮肤试用条出现一次，且是满的
                    bool trial = Game.data.curStage.Value == 3;
                    Assert.Equal(!trial, bar.gameObject.activeSelf);
                    if (trial)
                    {
                        Run(2);
                        Assert.Equal(1, Find<TrialPanel>(Trial).fillImg.fillAmount);
                    }
                    else Assert.Null(GameObject.Find(Trial));
                    Click(End + "/NextBtn");
                    Run(3);
                }
                // After the fifth pass the bar is full, and its trial button hands over to the
                // companion.
                Assert.Equal(1, bar.pcsSld.value);
                Click(Fkbz + "/TrialBtn");
                Run(3);
                Assert.Equal($"{round - 1} BuildingMain False False True", handOffs[round - 1]);
                // ToBuilding holds the companion level that was handed over: 0 in round 1, 1 in
                // round 2.
                Assert.Equal(round - 1, ChannelConfig.ToBuilding);
                // 第 2 轮回来时已过最后一关的配置，重玩最后一关（序号 6）
                AssertBack(round, round, round == 1 ? 5 : 6);
            }
            // 伴生游戏已结束：之后的关卡交给皮肤试用策略，星级行重新显示
            Assert.Equal(FkbzCtrler.State.End, Game.fkbz.state);
            Assert.True(StarRow);
            FinishStage();
            Run(6.5f);
            Assert.Equal(1, Game.data.starCount.Value);
            Assert.False(bar.gameObject.activeSelf);
            Find(Trial);
            Assert.Empty(errors);
        }

        [Fact]
        public void A_save_left_in_the_companion_starts_in_the_companion()
        {
            // Seeds a save with companion level 1 and isPlaying set, so Launch should go straight
            // into the companion.
            new LocalStorageInt("FkbzCtrler.lvIndex", 0).Value = 1;
            new LocalStorageBool("FkbzCtrler.isPlaying", false).Value = true;
            ChannelConfig.OnBuildingFinish += lv => handOffs.Add($"{lv} {SceneManager.GetActiveScene().name}");
            Launch();
            // Level 1 is handed over during Launch. After the return the level index reads 2 and
            // the saved flag is cleared.
            Assert.Equal(new[] { "1 BuildingMain" }, handOffs);
            Assert.Equal(2, Game.fkbz.lvIndex.Value);
            Assert.False(SavedPlaying);
            Assert.Equal("Stage", SceneManager.GetActiveScene().name);
            Assert.Equal(0, Game.stage.usingCfg.index);
            Assert.True(UnionSdkUtils.BannerVisible);
            // 没开过关就离开：Dispose 记下的空引用错误之外无错误
            Assert.All(errors, e => Assert.Contains("Ctrler.ForceEnd", e));
        }
    }
}
