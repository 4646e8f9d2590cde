/*
 * Covers the shared panels and device feedback. Toast, notify, choose and wait panels show their
 * texts, run their callbacks and close. A fade covers the screen, runs its action and uncovers it.
 * The vibration tests read the lengths recorded in SystemUtils.Patterns to see which actions
 * vibrate, and that a new vibration is skipped while one is still running. The last two tests
 * start from saved settings, which must override the values earlier tests left in static fields.
 */
using System.Linq;
using System.Reflection;
using BeadSort.StageLv.Mono;
using BeadSort.UI;
using BeadSortExample;
using Stubs.Android;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BeadSort.Tests
{
    public class PanelVibrationTests : GameTest
    {
        const string Page = "Canvas/UIRoot/StagePage(Clone)";
        const string UI = "Canvas/UIRoot/";

        // 每次震动的时长（ms）
        static long[] Lengths() { return SystemUtils.Patterns.Select(p => p[1]).ToArray(); }

        /// <summary>
        /// Turns a frame count into seconds using Host.FrameTime, so vibration timing is checked in
        /// whole frames.
        /// </summary>
        static void Frames(int n) { Run(n * Host.FrameTime); }

        [Fact]
        public void Common_panels_show_their_texts_run_their_callbacks_and_hide()
        {
            Launch(2);
            // Toast timing, traced: the second toast, shown at 0.6 s, restarts the one-second
            // timer. It is still showing at 1.2 s and is hidden by 1.7 s.
            Game.ui.ShowToase("一", 1);
            Assert.Equal("一", Find<Text>(UI + "ToasePanel(Clone)/Box/MsgTxt").text);
            Run(0.6f);
            Game.ui.ShowToase("二", 1);
            Run(0.6f);
            var toast = Find(UI + "ToasePanel(Clone)");
            Assert.Equal("二", Find<Text>(UI + "ToasePanel(Clone)/Box/MsgTxt").text);
            Run(0.5f);
            Assert.False(toast.activeSelf);
            // 从外面隐藏的提示不留计时器：下一条提示显示满时长
            Game.ui.ShowToase("三", 1);
            Run(0.5f);
            Game.ui.HidePanel(CommonUIName.ToasePanel);
            Run(0.2f);
            Game.ui.ShowToase("四", 1);
            Run(0.5f);
            // The third toast is hidden 0.5 s in, and the fourth is shown at 0.7 s and checked at
            // 1.2 s. A timer left over from the third would have fired at 1.0 s and hidden it.
            Assert.True(toast.activeSelf);

            string said = null;
            Game.ui.ShowNotify("标题", "内容", "好", () => said = "ok");
            // Texts come back in hierarchy order: title, content, button label.
            Assert.Equal(new[] { "标题", "内容", "好" }, Find(UI + "NotifyPanel(Clone)").GetComponentsInChildren<Text>().Select(t => t.text));
            // The mask has no Button, so a tap outside the box cannot close the dialog; only OkBtn
            // does.
            Assert.Null(Find(UI + "NotifyPanel(Clone)/Mask").GetComponent<Button>());
            Click(UI + "NotifyPanel(Clone)/Box/OkBtn");
            Assert.Equal("ok", said);
            Assert.Null(GameObject.Find(UI + "NotifyPanel(Clone)"));

            Game.ui.ShowChoose("问", "选吗", () => said = "yes", "是", "否", () => said = "no");
            Assert.Equal(new[] { "问", "选吗", "是", "否" }, Find(UI + "ChoosePanel(Clone)").GetComponentsInChildren<Text>().Select(t => t.text));
            Assert.Null(Find(UI + "ChoosePanel(Clone)/Mask").GetComponent<Button>());
            // The choose panel is opened twice so that both the No and the Yes callbacks are
            // checked.
            Click(UI + "ChoosePanel(Clone)/Box/NoBtn");
            Assert.Equal("no", said);
            Game.ui.ShowChoose("问", "选吗", () => said = "yes", "是", "否", () => said = "no");
            Click(UI + "ChoosePanel(Clone)/Box/YesBtn");
            Assert.Equal("yes", said);
            Assert.Null(GameObject.Find(UI + "ChoosePanel(Clone)"));

            Game.ui.ShowPanel(CommonUIName.WaitPanel, new WaitPanel.VO("稍等"));
            Assert.Equal("稍等", Find<Text>(UI + "WaitPanel(Clone)/Box/MsgTxt").text);
            Assert.Null(Find(UI + "WaitPanel(Clone)/Mask").GetComponent<Button>());
        }

        [Fact]
        public void Fade_covers_runs_its_action_and_uncovers_and_FadeIn_stays_until_FadeOut()
        {
            Launch();
            float alphaAtAction = -1;
            // The action records the cover's alpha at the moment it runs.
            Game.ui.Fade(() => alphaAtAction = Find<Image>(UI + "FadePanel(Clone)").color.a, 0.25f);
            var img = Find<Image>(UI + "FadePanel(Clone)");
            Run(0.1f);
            Assert.InRange(img.color.a, 0.1f, 0.9f);
            Run(0.2f);
            // With a 0.25 s duration, the action has run by 0.3 s and saw the cover fully opaque;
            // by 0.6 s the cover is hidden with alpha 0.
            Assert.Equal(1, alphaAtAction);
            Run(0.3f);
            Assert.False(img.gameObject.activeSelf);
            Assert.Equal(0, img.color.a);

            bool covered = false, uncovered = false;
            // FadeIn leaves the cover active at alpha 1 until FadeOut removes it.
            Game.ui.FadeIn(() => covered = true, 0.25f);
            Run(1);
            Assert.True(covered);
            Assert.True(img.gameObject.activeSelf);
            Assert.Equal(1, img.color.a);
            Game.ui.FadeOut(() => uncovered = true, 0.25f);
            Run(0.4f);
            Assert.True(uncovered);
            Assert.False(img.gameObject.activeSelf);
        }

        [Fact]
        public void Taps_drops_draws_and_landings_vibrate_once_at_a_time_while_on()
        {
            PlatformTools.isVibrate = false;   // 上一局留下的值，启动时由存档覆盖
            Launch();
            // Launch itself records a 30 ms vibration. The list is then cleared so only the
            // actions below are counted.
            Assert.Contains(30L, Lengths());   // 落地
            SystemUtils.Patterns.Clear();

            // Two clicks in the same frame give a single 60 ms entry, because the second comes
            // while the first vibration is running.
            Click(Page + "/OptionBtn");
            Click(Page + "/OptionBtn");
            Frames(1);
            Click(Page + "/OptionBtn");        // 60ms 的震动还在进行
            Assert.Equal(new[] { 60L }, Lengths());
            // Three frames after the first click that vibration has ended, so the next click
            // records a second 60 ms.
            Frames(2);
            Click(Page + "/OptionBtn");
            Assert.Equal(new[] { 60L, 60L }, Lengths());

            var stage = Object.FindObjectOfType<Stage>();
            var vacuum = stage.vacuumRoot.GetComponentInChildren<Vacuum>();
            var beads = stage.containerRoot.GetComponentsInChildren<Bead>().Where(b => b.cfg.color == vacuum.color).ToArray();
            // These frames let the last 60 ms vibration end, so the draw records its own entry.
            Frames(3);
            vacuum.trg.gameObject.SendMessage("OnTriggerEnter", beads[0].GetComponent<Collider>());
            Frames(3);
            var area = stage.containerRoot.GetComponentsInChildren<Area>().First(a => a.cfg.color == vacuum.color);
            area.gameObject.SendMessage("OnTriggerEnter", beads[1].GetComponent<Collider>());
            // The vacuum draw records 30 ms and the bead entering its matching area records 60 ms,
            // after the two taps.
            Assert.Equal(new[] { 60L, 60L, 30L, 60L }, Lengths());
            // Each pattern is {0, length, 0}, and Lengths reads its second entry.
            Assert.All(SystemUtils.Patterns, p => Assert.Equal(new long[] { 0, p[1], 0 }, p));
            Assert.Empty(errors);
        }

        [Fact]
        public void Saved_vibration_off_applies_at_start_and_keeps_the_plugin_silent()
        {
            // The saved 0 must win over the true that PlatformTools.isVibrate still holds.
            SetSave("isVibrate_B", 0);
            PlatformTools.isVibrate = true;    // 上一局留下的值
            Launch();
            Click(Page + "/OptionBtn");
            // A black vibrate button shows vibration off.
            Assert.Equal(Color.black, Find<StagePage>(Page).vibrateBtn.targetGraphic.color);
            var stage = Object.FindObjectOfType<Stage>();
            var bead = stage.containerRoot.GetComponentInChildren<Bead>();
            var area = stage.containerRoot.GetComponentsInChildren<Area>().First(a => a.cfg.color == bead.cfg.color);
            area.gameObject.SendMessage("OnTriggerEnter", bead.GetComponent<Collider>());
            // With vibration off, SystemUtils records no call at all, although a counted bead
            // vibrates when the setting is on.
            Assert.Empty(SystemUtils.Calls);
            Assert.Empty(errors);
        }

        [Fact]
        public void Saved_sound_setting_mutes_audio_at_start_and_switches_follow_it()
        {
            SetSave("isSound_B", 0);
            Launch(2);
            Assert.True(Game.audio.mute);
            // Adding the switch also leaves an AudioSource on the object. The switch follows
            // isSound when it is created and again on every later change, together with
            // Game.audio.mute.
            var src = new GameObject("Sfx").AddComponent<AudioSourceSwitch>().GetComponent<AudioSource>();
            Assert.False(src.enabled);
            Game.data.isSound.Value = true;
            Assert.True(src.enabled);
            Assert.False(Game.audio.mute);
            Game.data.isSound.Value = false;
            Assert.False(src.enabled);
            Assert.True(Game.audio.mute);
            Assert.Empty(errors);
        }
    }
}
