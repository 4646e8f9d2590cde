/*
 * Runs the game from prepared save data through finished stages and UI clicks, and checks three
 * things: the star counter, the special-stage offer that comes with the fifth star, and the
 * skin-trial bar. Each test writes local-storage keys through LaunchWith and then launches.
 * FinishStage and Run advance simulated time, and panels are clicked by their scene paths. A
 * rewarded ad counts as played when a success event is found in the recorded analytics events.
 * NextPick steers Unity's random generator so the drawn special stage is known. Every test ends by
 * expecting no logged errors.
 */
using System.Linq;
using BeadSort.StageLv.Mono;
using BeadSort.UI;
using Stubs.Android;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BeadSort.Tests
{
    // 星级、特殊关、皮肤试用（伴生游戏已结束的存档）
    public class StarTrialTests : GameTest
    {
        /// <summary>
        /// Scene paths of the instantiated UI prefabs under the canvas root; tests append child
        /// paths to them for Click and Find.
        /// </summary>
        const string Page = "Canvas/UIRoot/StagePage(Clone)";
        const string End = "Canvas/UIRoot/EndPanel(Clone)";
        const string Ask = "Canvas/UIRoot/SpStageAskPanel(Clone)";
        const string Trial = "Canvas/UIRoot/TrialPanel(Clone)";

        // 伴生游戏已结束（关卡序号过 1）的存档，再启动到关卡就绪
        void LaunchWith(int stage, int stars = 0, int trial = 0, float fill = 0)
        {
            // Every value is written to storage before Launch, so the game starts from this save
            // instead of from defaults.
            new LocalStorageInt("FkbzCtrler.lvIndex", 0).Value = 2;
            new ObservableLSInt("curStage", 0).Value = stage;
            new ObservableLSInt("starCount", 0).Value = stars;
            new ObservableLSInt("trailCount", 0).Value = trial;
            new LocalStorageFloat("TrialPanel.lastFill", 0).Value = fill;
            Launch();
        }

        static Stage StageObj => Object.FindObjectOfType<Stage>();
        /// <summary>
        /// A star counts as lit when its image colour is exactly white, so this is the number of
        /// stars shown on the stage page.
        /// </summary>
        static int Lit => Find<StagePage>(Page).star5Imgs.Count(i => i.color == Color.white);
        static Vacuum VacuumObj => StageObj.vacuumRoot.GetComponentInChildren<Vacuum>();
        /// <summary>
        /// Read back from storage on each access, so it gives what TrialPanel saved rather than
        /// what the bar displays.
        /// </summary>
        static float SavedFill => new LocalStorageFloat("TrialPanel.lastFill", 0).Value;
        // 该广告位的激励视频已播放成功（分析事件）
        static bool RewardDone(string slot) =>
            Umeng.Analytics.Events.Any(e => e.Id == "rwVideoAd" && e.Attributes.TryGetValue("success", out var s) && s == slot);

        // 让下一次 Random.Range(0, 特殊关数) 取到 want
        static void NextPick(int want)
        {
            // Tries seeds from 0 upward until one makes Range give want. If want lies outside [0,
            // spStages.Count) no seed matches and the loop does not end.
            for (int seed = 0; ; seed++)
            {
                Random.InitState(seed);
                // The upper bound of the int overload is exclusive, so the candidate picks are 0
                // to Count-1.
                if (Random.Range(0, Game.cfg.spStages.Count) != want) continue;
                // The probe above used up one draw, so the seed is set again and the game's next
                // Range call repeats the same pick.
                Random.InitState(seed);
                return;
            }
        }

        [Fact]
        public void Fifth_star_asks_for_a_special_stage_played_by_ad_then_back_to_the_normal_stage()
        {
            // Starting with four stars, so finishing this stage gives the fifth.
            LaunchWith(1, stars: 4);
            Assert.Equal(4, Lit);
            FinishStage();
            Run(6);
            Assert.Equal(5, Lit);
            // On the fifth star the counter wraps to 0, and curStage has already moved on to 2
            // before the offer is answered.
            Assert.Equal(0, Game.data.starCount.Value);
            Assert.Equal(2, Game.data.curStage.Value);
            Click(Ask + "/Box/AdBtn");
            // The time lets the rewarded video finish and the special stage load.
            Run(4);
            Assert.True(RewardDone("RIntoSpStage"));
            Assert.Null(GameObject.Find(Ask));
            var cfg = Game.stage.usingCfg;
            Assert.Contains(cfg, Game.cfg.spStages);
            // Special-stage configs carry index -1, unlike normal stages.
            Assert.Equal(-1, cfg.index);
            var stage = StageObj;
            // In a special stage the background image shows, the floor renderer is off, the stage
            // spins and the star row is hidden.
            Assert.True(stage.spBgImg.gameObject.activeInHierarchy);
            Assert.False(stage.floorRdr.enabled);
            Assert.True(stage.rotSelf.enabled);
            Assert.False(Find<StagePage>(Page).star5Imgs[0].transform.parent.gameObject.activeSelf);

            FinishStage();
            Run(4);
            // Finishing the special stage leaves both counters as they were, so Next resumes the
            // normal stage 2.
            Assert.Equal(0, Game.data.starCount.Value);
            Assert.Equal(2, Game.data.curStage.Value);
            Click(End + "/NextBtn");
            Run(3);
            Assert.Equal(2, Game.stage.usingCfg.index);
            // Stage index 2 is shown with the label for the third stage, so the label number is
            // the index plus one.
            Assert.Equal("第3关", Find<Text>(Page + "/Top/LvTxt").text);
            // The same Stage object is reused, and it switches back to floor on and rotation off.
            Assert.True(stage.floorRdr.enabled);
            Assert.False(stage.rotSelf.enabled);
            Assert.Empty(errors);
        }

        [Fact]
        public void The_random_special_stage_stays_across_retries_until_finished_then_is_drawn_anew()
        {
            LaunchWith(1, stars: 4);
            FinishStage();
            Run(6);
            // The pick is steered before the click because the draw happens when the offer is
            // accepted.
            NextPick(0);
            Click(Ask + "/Box/AdBtn");
            Run(4);
            Assert.Same(Game.cfg.spStages[0], Game.stage.usingCfg);
            // Steering the pick to 1 before a retry shows that a retry does not draw again: the
            // config stays spStages[0].
            NextPick(1);
            Click(Page + "/OptionBtn");
            Click(Page + "/OptContent/RetryBtn");
            Run(4);
            Assert.Same(Game.cfg.spStages[0], Game.stage.usingCfg);
            Assert.True(StageObj.rotSelf.enabled);

            // 打完特殊关后，下一次特殊关重新抽取
            FinishStage();
            Run(4);
            Click(End + "/NextBtn");
            Run(3);
            // Setting four stars directly reaches the next offer without playing four more stages.
            Game.data.starCount.Value = 4;
            FinishStage();
            Run(6);
            // This time pick 1 is taken, so after a special stage is finished a new one is drawn.
            NextPick(1);
            Click(Ask + "/Box/AdBtn");
            Run(4);
            Assert.Same(Game.cfg.spStages[1], Game.stage.usingCfg);
            Assert.Empty(errors);
        }

        [Fact]
        public void From_the_switch_stage_a_full_trial_bar_gives_one_stage_with_the_trial_vacuum()
        {
            // Finishing stage 2 moves to stage 3, lights one star and fills the trial bar
            // completely.
            LaunchWith(2);
            FinishStage();
            Run(6.5f);
            Assert.Equal(1, Lit);
            Assert.Equal(3, Game.data.curStage.Value);
            Assert.Equal(1, Find<TrialPanel>(Trial).fillImg.fillAmount);
            // The trial count goes back to 0 once the bar is full.
            Assert.Equal(0, Game.data.trialCount.Value);
            // The trial button needs a rewarded ad and gives stage 3 with the Trial vacuum prefab.
            Click(Trial + "/TrialBtn");
            Run(4);
            Assert.True(RewardDone("RTrialSkin"));
            Assert.Equal(3, Game.stage.usingCfg.index);
            Assert.Equal("Trial(Clone)", VacuumObj.name);

            FinishStage();
            Run(6.5f);
            var bar = Find<TrialPanel>(Trial);
            // After the trial stage the bar starts over and rises only a little, with the trial
            // button hidden.
            Assert.InRange(bar.fillImg.fillAmount, 0.1f, 0.2f);
            Assert.False(bar.trialBtn.gameObject.activeSelf);
            Click(End + "/NextBtn");
            Run(4);
            Assert.Equal(4, Game.stage.usingCfg.index);
            // The trial vacuum lasts one stage; the next stage is back to Default.
            Assert.Equal("Default(Clone)", VacuumObj.name);
            Assert.Empty(errors);
        }

        [Fact]
        public void Skipping_the_switch_stage_still_turns_to_the_trial()
        {
            LaunchWith(2);
            // Skipping stage 2 still leads to stage 3 with a full trial bar, the same as finishing
            // it.
            Click(Page + "/BtmBtns/SkipBtn");
            Run(4);
            Assert.Equal(3, Game.stage.usingCfg.index);
            FinishStage();
            Run(6.5f);
            Assert.Equal(1, Find<TrialPanel>(Trial).fillImg.fillAmount);
            Assert.Empty(errors);
        }

        [Fact]
        public void Trial_fill_rises_from_the_saved_fill_below_the_full_mark_and_resets_after_a_full_bar()
        {
            // Four stars make the special-stage offer appear first; the trial values start from
            // count 3 and fill 0.5.
            LaunchWith(4, stars: 4, trial: 3, fill: 0.5f);
            FinishStage();
            Run(6);
            // 拒绝特殊关：试用进度照常上涨
            Click(Ask + "/Box/SkipBtn");
            // A very short run: the bar still shows the saved fill before it animates.
            Run(0.1f);
            var bar = Find<TrialPanel>(Trial);
            Assert.Equal(0.5f, bar.fillImg.fillAmount);
            // After the animation the fill lies between 0.7 and 0.8, is saved exactly as
            // displayed, and the count becomes 4.
            Run(2.5f);
            Assert.InRange(bar.fillImg.fillAmount, 0.7f, 0.8f);
            Assert.Equal(bar.fillImg.fillAmount, SavedFill);
            Assert.Equal(4, Game.data.trialCount.Value);
            Assert.False(bar.trialBtn.gameObject.activeSelf);

            Click(End + "/NextBtn");
            Run(4);
            FinishStage();
            Run(6.5f);
            // The next finished stage fills the bar and shows the button, and both the count and
            // the saved fill are reset to 0.
            Assert.Equal(1, bar.fillImg.fillAmount);
            Assert.True(bar.trialBtn.gameObject.activeSelf);
            Assert.Equal(0, Game.data.trialCount.Value);
            Assert.Equal(0, SavedFill);
            Assert.Empty(errors);
        }
    }
}
