/*
 * Drives the game's ad layer end to end on the GameTest harness. Each test launches a stage,
 * requests banners, reward videos or full-screen videos through Game.ad, and advances time with
 * Run. It then checks the SDK calls recorded by the UnionSdkUtils or Unity2Android stubs, the
 * toasts, the InputBlock object and whether the paid or next callbacks ran. A stub's NextVideo
 * picks the outcome of the next video, and AndroidPlugins.SetPresent removes a plugin class so the
 * fake-dialog and missing-plugin paths run instead. Banner requests are counted, so a show or hide
 * reaches the SDK only when the count leaves or returns to zero. Each test ends by checking the
 * logged errors.
 */
using System.Linq;
using Assets.Scripts.Building;
using Stubs.Android;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BeadSort.Tests
{
    public class AdTests : GameTest
    {
        const string Page = "Canvas/UIRoot/StagePage(Clone)";
        /// <summary>
        /// Notify and Choose end in a slash so a child name such as OkBtn, TitleTxt or YesBtn can
        /// be appended directly; they address the one-button and two-button dialogs opened by the
        /// fake ad path.
        /// </summary>
        const string Notify = "Canvas/UIRoot/NotifyPanel(Clone)/Box/";
        const string Choose = "Canvas/UIRoot/ChoosePanel(Clone)/Box/";
        /// <summary>
        /// The toast text expected whenever a reward video fails, times out or cannot be started.
        /// </summary>
        const string Retry = "不能获取视频，稍后再试";

        /// <summary>
        /// Lists the recorded SDK method names in call order, dropping UMEvent entries so the
        /// assertions compare only ad calls.
        /// </summary>
        static string[] Calls() { return UnionSdkUtils.Calls.Select(c => c.Method).Where(m => m != "UMEvent").ToArray(); }
        /// <summary>
        /// Reads whatever text the toast panel shows at the moment of the call, so each assertion
        /// sees the most recent toast.
        /// </summary>
        static string Toast() { return Find<Text>("Canvas/UIRoot/ToasePanel(Clone)/Box/MsgTxt").text; }

        // 第2关（无引导）启动
        void LaunchStage1(float seconds = 5)
        {
            // Storing curStage_I as 1 before launch makes data.curStage start at 1, which the
            // fake-dialog test checks before skipping to 2.
            SetSave("curStage_I", 1);
            Launch(seconds);
        }

        [Fact]
        public void Banner_shows_2s_after_start_once_per_first_show_and_hides_when_the_count_is_back_to_zero()
        {
            // 第1关（引导）的横幅见 GuideTests
            LaunchStage1(1.5f);
            // At 1.5 s nothing has been called yet; one more second passes the 2 s mark and
            // exactly one showBanner appears.
            Assert.Empty(Calls());
            Run(1);
            Assert.Equal(new[] { "showBanner" }, Calls());
            // The count goes from 1 to 2 with no SDK call; the first hide brings it back to 1,
            // still silent, and only the second hide reaches 0 and sends removeBanner.
            Game.ad.ShowBannerAd(AdSlot.Banner);
            Game.ad.HideBannerAd(AdSlot.Banner);
            Assert.Equal(new[] { "showBanner" }, Calls());
            Game.ad.HideBannerAd(AdSlot.Banner);
            Assert.Equal(new[] { "showBanner", "removeBanner" }, Calls());
            Assert.False(UnionSdkUtils.BannerVisible);
            Assert.Empty(errors);
        }

        [Fact]
        public void Reward_video_blocks_input_mutes_audio_and_pays_only_on_success_with_failure_toasts()
        {
            LaunchStage1();
            // The second AudioSource on Game is given a clip and started, so the muting during the
            // video and its restoring afterwards show up in isPlaying.
            var bgm = Game.GetComponents<AudioSource>()[1];
            bgm.clip = new AudioClip();
            Game.audio.PlayBgm();

            bool paid = false;
            Game.ad.ShowRewardVideo(AdSlot.RSkipStage, () => paid = true);
            var block = Find("Canvas/UIRoot/InputBlock");
            Assert.Equal("showRewardVideo", Calls().Last());
            Assert.False(bgm.isPlaying);
            // While the video runs, the input block exists and the music is stopped; 0.2 s later
            // the stub's success arrives, pays, hides the block and resumes the music.
            Run(0.2f);
            Assert.True(paid);
            Assert.False(block.activeSelf);
            Assert.True(bgm.isPlaying);

            paid = false;
            UnionSdkUtils.NextVideo = VideoOutcome.Fail;
            Game.ad.ShowRewardVideo(AdSlot.RSkipStage, () => paid = true);
            Run(0.2f);
            Assert.Equal(Retry, Toast());

            // 带提示：先提示 1 秒再调 SDK；提前关闭给 NotCpl 的文案
            UnionSdkUtils.NextVideo = VideoOutcome.CloseEarly;
            Game.ad.ShowRewardVideo(AdSlot.RSkipStage, () => paid = true, "看完有奖", "没看完");
            Assert.Equal("看完有奖", Toast());
            // The hint toast is shown 1 s before the SDK is called: after 0.5 s the count is still
            // 2, and after 1.3 s in total the third call has happened and the early close shows
            // the fourth argument as its toast.
            Run(0.5f);
            Assert.Equal(2, Calls().Count(c => c == "showRewardVideo"));
            Run(0.8f);
            Assert.Equal(3, Calls().Count(c => c == "showRewardVideo"));
            Assert.Equal("没看完", Toast());
            Assert.False(paid);
            Assert.False(block.activeSelf);

            // 全屏视频失败也继续
            bool next = false;
            UnionSdkUtils.NextVideo = VideoOutcome.Fail;
            Game.ad.ShowFullScreenVideo(AdSlot.FNextStage, () => next = true);
            Run(0.2f);
            // A failed full-screen video still runs its callback, so the game moves on either way.
            Assert.Equal("showInterstitial", Calls().Last());
            Assert.True(next);
            Assert.Empty(errors);
        }

        [Fact]
        public void A_video_the_SDK_cannot_start_fails_at_once_and_a_result_callback_may_ask_for_the_next_video()
        {
            LaunchStage1();
            bool paid = false, next = false;
            UnionSdkUtils.NextVideo = VideoOutcome.Throw;
            Game.ad.ShowRewardVideo(AdSlot.RSkipStage, () => paid = true);
            // A throwing SDK call fails at once: no InputBlock is created and the Retry toast
            // appears without advancing time.
            Assert.Null(GameObject.Find("Canvas/UIRoot/InputBlock"));
            Assert.Equal(Retry, Toast());
            UnionSdkUtils.NextVideo = VideoOutcome.Throw;
            Game.ad.ShowFullScreenVideo(AdSlot.FNextStage, () => next = true);
            // The full-screen callback runs synchronously when the call throws.
            Assert.True(next);

            // 激励视频的成功回调里接着要全屏视频，它的结果照常送达
            next = false;
            Game.ad.ShowRewardVideo(AdSlot.RSkipStage, () => Game.ad.ShowFullScreenVideo(AdSlot.FNextStage, () => next = true));
            Run(0.4f);
            Assert.True(next);
            Assert.False(paid);
            // Exactly two errors are logged, matching the two Throw outcomes above.
            Assert.Equal(2, errors.Count);
        }

        [Fact]
        public void Unanswered_video_times_out_after_45s_and_late_or_older_results_are_ignored()
        {
            // 假弹窗等用户作答，不作答即等于 SDK 没有回应
            AndroidPlugins.SetPresent(UnionSdkUtils.ClassName, false);
            LaunchStage1();
            bool paid = false, next = false;
            Game.ad.ShowRewardVideo(AdSlot.RSkipStage, () => paid = true);
            var block = Find("Canvas/UIRoot/InputBlock");
            // At 44.5 s the block is still up; 0.6 s more passes the 45 s timeout, which hides it
            // and shows the Retry toast, and the OK pressed after that no longer pays.
            Run(44.5f);
            Assert.True(block.activeSelf);
            Run(0.6f);
            Assert.False(block.activeSelf);
            Assert.Equal(Retry, Toast());
            Click(Notify + "OkBtn");
            Assert.False(paid);

            Game.ad.ShowRewardVideo(AdSlot.RSkipStage, () => paid = true);
            Game.ad.ShowFullScreenVideo(AdSlot.FRetryStage, () => next = true);
            // The OK belongs to the older reward video, replaced by the newer full-screen request,
            // so it pays nothing and the block stays; only the Choose answer for the newer video
            // delivers its result.
            Click(Notify + "OkBtn");
            Assert.False(paid);
            Assert.True(block.activeSelf);
            Click(Choose + "YesBtn");
            Assert.True(next);
            Assert.False(block.activeSelf);
            // The only errors allowed are the missing-class ones from the absent plugin.
            Assert.All(errors, e => Assert.Contains("ClassNotFoundException", e));
        }

        [Fact]
        public void Without_the_Wonder_plugin_fake_dialogs_give_the_results_and_banner_toasts()
        {
            AndroidPlugins.SetPresent(UnionSdkUtils.ClassName, false);
            LaunchStage1(2.5f);
            Assert.Equal("显示Banner广告", Toast());
            Run(2.5f);

            // With the plugin absent, the skip button's reward video opens the one-button dialog,
            // and its OK counts as a finished video that advances curStage from 1 to 2.
            Click(Page + "/BtmBtns/SkipBtn");
            Assert.Equal("不可跳过广告", Find<Text>(Notify + "TitleTxt").text);
            Assert.Equal("观看完毕", Find<Text>(Notify + "OkBtn/OkBtnTxt").text);
            // 对话框在输入遮挡之上，可以点击
            Assert.True(Find("Canvas/UIRoot/NotifyPanel(Clone)").transform.GetSiblingIndex() > Find("Canvas/UIRoot/InputBlock").transform.GetSiblingIndex());
            Assert.Equal(1, Game.data.curStage.Value);
            Click(Notify + "OkBtn");
            Assert.Equal(2, Game.data.curStage.Value);

            int next = 0;
            Game.ad.ShowFullScreenVideo(AdSlot.FRetryStage, () => next++);
            Assert.Equal("可跳过的广告", Find<Text>(Choose + "TitleTxt").text);
            Assert.Equal("提前关闭", Find<Text>(Choose + "NoBtn/NoBtnTxt").text);
            // In the two-button dialog, both an early close and a finish run the full-screen
            // callback, so next goes 1 then 2.
            Click(Choose + "NoBtn");
            Assert.Equal(1, next);
            Game.ad.ShowFullScreenVideo(AdSlot.FRetryStage, () => next++);
            Click(Choose + "YesBtn");
            Assert.Equal(2, next);

            Game.ad.HideBannerAd(AdSlot.Banner);
            Assert.Equal("隐藏Banner广告", Toast());
            // No stub SDK method ran at all, since every request took the fake path.
            Assert.Empty(UnionSdkUtils.Calls);
            Assert.Single(errors, e => e.Contains("ClassNotFoundException"));
        }

        [Fact]
        public void CSJ_controller_with_its_plugin_gives_the_same_results()
        {
            LaunchStage1();
            // Switches the ad controller so later requests go to the Unity2Android stub, whose
            // recorded calls start with InitCSJSDK.
            PlatformTools.InitAD(new CSJCtrler());
            Assert.True(Unity2Android.Initialized);
            Game.ad.ShowBannerAd(AdSlot.Banner);
            Game.ad.ShowBannerAd(AdSlot.Banner);
            Game.ad.HideBannerAd(AdSlot.Banner);
            Assert.True(Unity2Android.BannerVisible);
            Game.ad.HideBannerAd(AdSlot.Banner);
            Assert.False(Unity2Android.BannerVisible);
            // 多余的隐藏不让计数变负，下一次显示照常
            Game.ad.HideBannerAd(AdSlot.Banner);
            Game.ad.ShowBannerAd(AdSlot.Banner);
            Assert.True(Unity2Android.BannerVisible);

            Click(Page + "/BtmBtns/SkipBtn");
            Run(0.2f);
            Assert.Equal(2, Game.data.curStage.Value);

            bool paid = false, next = false;
            Unity2Android.NextVideo = VideoOutcome.Fail;
            Game.ad.ShowRewardVideo(AdSlot.RSkipStage, () => paid = true);
            Run(0.2f);
            Assert.False(paid);
            Assert.Equal(Retry, Toast());
            Game.ad.ShowFullScreenVideo(AdSlot.FNextStage, () => next = true);
            Run(0.2f);
            Assert.True(next);
            // The first ShowRewardVideoAd comes from the skip button, the second from the failed
            // request; the method names are compared exactly as the plugin spells them.
            Assert.Equal(new[] { "InitCSJSDK", "ShowBanner", "hideBanner", "ShowBanner", "ShowRewardVideoAd", "ShowRewardVideoAd", "ShowFullScrrenVideoAd" },
                Unity2Android.Calls.Select(c => c.Method));
            Assert.Empty(errors);

            // 插件缺失时初始化失败，视频调用出错即刻回失败，不等 45 秒超时
            AndroidPlugins.SetPresent(Unity2Android.ClassName, false);
            PlatformTools.InitAD(new CSJCtrler());
            Game.ad.ShowRewardVideo(AdSlot.RSkipStage, () => paid = true);
            // With the plugin absent again after a new InitAD, the video calls fail at once: no
            // block for the reward video and a synchronous callback for the full-screen one.
            Assert.Null(GameObject.Find("Canvas/UIRoot/InputBlock"));
            next = false;
            Game.ad.ShowFullScreenVideo(AdSlot.FNextStage, () => next = true);
            Assert.True(next);
            Assert.False(paid);
        }

        [Fact]
        public void Callback_object_is_renamed_while_the_companion_runs_and_named_back_on_return()
        {
            LaunchStage1();
            var cb = GameObject.Find(UnionSdkUtils.CallbackObject);
            Assert.True(cb.GetComponent<WonderAndroidAdCallBackListener>() != null);
            string during = null;
            bool bannerDuring = true;
            // Records the callback object's name and the banner state at the moment
            // OnBuildingFinish fires during JumpToFkbz, so the test can compare them with the
            // state after returning.
            ChannelConfig.OnBuildingFinish += _ => { during = cb.name; bannerDuring = UnionSdkUtils.BannerVisible; };
            Game.JumpToFkbz();
            Run(1);
            Assert.Equal(UnionSdkUtils.CallbackObject + "_Leaving", during);
            Assert.False(bannerDuring);
            Assert.Equal(UnionSdkUtils.CallbackObject, cb.name);
            Assert.True(UnionSdkUtils.BannerVisible);

            // 回来后 SDK 的回应又能送达
            UnionSdkUtils.NextVideo = VideoOutcome.CloseEarly;
            // A null reward callback is accepted, and an empty hint adds no 1 s wait, since the
            // early-close toast already shows after 0.2 s.
            Game.ad.ShowRewardVideo(AdSlot.RSkipStage, null, "", "没看完");
            Run(0.2f);
            Assert.Equal("没看完", Toast());
            Assert.Empty(errors);
        }
    }
}
