/*
 * Checks the frame-driven timing helpers. These are Timer timeouts and intervals, SingleTimer and
 * SingleTweener that each hold one pending job, CountDownTicker, the stored LSTimer cooldown, the
 * Rollnum number animation and the UTC-day DateCtrler. Tests schedule callbacks, advance simulated
 * time with Run, and count the calls in local variables. Each assert is therefore a call count
 * after a known span of time.
 */
using System;
using System.Collections.Generic;
using BeadSortExample;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BeadSort.Tests
{
    public class TimerTests : GameTest
    {
        /// <summary>
        /// Supplies only the event center that DateCtrler uses; the managers and camera return
        /// null.
        /// </summary>
        class Facade : IFrameworkFacade
        {
            public EventCenter<object> ec { get; } = new EventCenter<object>();
            public UIMgr ui => null;
            public UIMgr ui3d => null;
            public UIMgr ui2d => null;
            public Camera uiCamera => null;
            public AudioMgr audio => null;
            public bool isSound => true;
            public bool isVibrate => true;
        }

        [Fact]
        public void Timeouts_and_intervals_fire_on_later_frames_until_cleared()
        {
            int t = 0, iv = 0, cleared = 0, self = 0, selfId = 0;
            // Scheduling returns an id, which the test expects not to be -1.
            Assert.NotEqual(-1, Timer.SetTimeOut(() => t++, 0.1f));
            int ivId = Timer.SetInterval(() => iv++, 0.1f);
            // The timeout is cleared before any frame runs, so cleared stays 0.
            Timer.ClearTimeOut(Timer.SetTimeOut(() => cleared++));
            // selfId is assigned before the first call, because callbacks run on later frames. The
            // interval of 0 fires on each frame until the callback clears it on its second call.
            selfId = Timer.SetInterval(() => { if (++self == 2) Timer.ClearInterval(selfId); }, 0);
            // Nothing fires within the first 0.05 s. By 0.35 s the timeout has fired once and the
            // 0.1 s interval three times.
            Run(0.05f);
            Assert.Equal((0, 0), (t, iv));
            Run(0.3f);
            Assert.Equal((1, 3), (t, iv));
            // After clearing, the interval count stays at 3.
            Timer.ClearInterval(ivId);
            Run(0.2f);
            Assert.Equal((1, 3, 0, 2), (t, iv, cleared, self));

            // 回调抛错：记录并继续
            Timer.SetTimeOut(() => throw new InvalidOperationException("cb"));
            // A timeout with no delay fires within 0.04 s, and the error it throws is recorded
            // once.
            Run(0.04f);
            Assert.Single(errors);
        }

        [Fact]
        public void A_single_timer_keeps_only_its_latest_run()
        {
            var st = new SingleTimer();
            int a = 0, b = 0, n = 0;
            // The second Run replaces the first job, so a never runs; when the job is done the
            // timer is free.
            st.Run(() => a++, 0.1f);
            st.Run(() => b++, 0.1f);
            Run(0.2f);
            Assert.Equal((0, 1), (a, b));
            Assert.True(st.isFree);

            // 回调里再次 Run：新的一轮照常触发
            Action again = null;
            // The callback schedules itself again from inside its own call; those new runs still
            // fire until n reaches 3.
            again = () => { if (++n < 3) st.Run(again); };
            st.Run(again);
            Run(0.2f);
            Assert.Equal(3, n);

            st.Run(() => a++);
            // Dispose drops the pending job.
            st.Dispose();
            Run(0.1f);
            Assert.Equal(0, a);
        }

        [Fact]
        public void A_single_tweener_keeps_the_completion_of_a_tween_set_in_its_completion()
        {
            var st = new SingleTweener();
            var tsf = new GameObject("T").transform;
            int done = 0;
            // The tween assigned inside the first tween's OnComplete is kept and completes, so
            // done is 1 and the tweener ends up free.
            st.tween = tsf.DOLocalMoveX(1, 0.1f).OnComplete(() => st.tween = tsf.DOLocalMoveX(2, 0.1f).OnComplete(() => done++));
            Run(0.5f);
            Assert.Equal(1, done);
            Assert.True(st.isFree);
        }

        [Fact]
        public void Count_down_ticks_each_second_and_times_out_once_after_zero()
        {
            var cd = new CountDownTicker();
            var shown = new List<string>();
            int timeOut = 0;
            cd.onTick = () => shown.Add(cd.GetTimeTxt());
            cd.onTimeOut = () => timeOut++;
            // 61 s shows as 1:01 and ticks once per second to 1:00 and 0:59. Run(1) then restarts
            // it at 0:01, and it times out once after 0:00 even though 3 s pass.
            cd.Run(61);
            Run(2f);
            cd.Run(1);
            Run(3f);
            Assert.Equal(new[] { "1:01", "1:00", "0:59", "0:01", "0:00" }, shown);
            Assert.Equal(1, timeOut);
        }

        [Fact]
        public void A_saved_cooldown_survives_a_restart_and_passes_after_its_time()
        {
            // The start second is kept in the dict under "gift", with a duration of 60 s.
            var cd = new LSTimer(new LocalStorageDictInt("timerDict", -1), "gift", 60);
            cd.Set();
            Host.Setup(null, true);
            cd = new LSTimer(new LocalStorageDictInt("timerDict", -1), "gift", 60);
            Assert.True(cd.isValid);
            Assert.False(cd.hasPass);
            // progress is between 0.95 and 1 right after Set.
            Assert.InRange(cd.progress, 0.95f, 1f);
            // Backdating the start by 61 s, past the 60 s duration, makes the timer passed and no
            // longer valid, with remaindTime -1.
            new LocalStorageDictInt("timerDict", -1)["gift"] = Timestamp.Second - 61;
            cd = new LSTimer(new LocalStorageDictInt("timerDict", -1), "gift", 60);
            Assert.False(cd.isValid);
            Assert.True(cd.hasPass);
            Assert.Equal(-1, cd.remaindTime);
        }

        [Fact]
        public void Rollnum_rolls_towards_its_target_and_an_inactive_text_jumps_there()
        {
            var txt = new GameObject("Num").AddComponent<Text>();
            int ended = 0;
            var roll = new Rollnum(txt, () => ended++);
            // The start value appears at once, and halfway through the text shows a value strictly
            // between the two ends.
            roll.Roll(0, 100, 0.5f);
            Assert.Equal("0", txt.text);
            Run(0.25f);
            int mid = int.Parse(txt.text);
            Assert.InRange(mid, 1, 99);
            // 滚动中再滚：从当前显示值继续
            roll.Roll(0, 10, 0.5f);
            Assert.Equal(mid.ToString(), txt.text);
            Run(1f);
            Assert.Equal(("10", 1), (txt.text, ended));

            // 隐藏的文字：停下正在进行的滚动，直接显示终值
            roll.Roll(0, 100);
            txt.gameObject.SetActive(false);
            // A roll on inactive text stops the running roll and writes the final value directly;
            // ended stays 1.
            roll.Roll(0, 50);
            Run(1.5f);
            Assert.Equal(("50", 1), (txt.text, ended));
        }

        [Fact]
        public void Date_checks_pass_once_per_utc_day()
        {
            // Timestamp.Day is the count of whole UTC days since the Unix epoch (seconds divided
            // by 86400).
            Assert.Equal(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400, Timestamp.Day);
            Assert.InRange(Timestamp.SecondL - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -1, 1);
            var ff = new Facade();
            var days = new List<object>();
            ff.ec.On(GameEvent.OnDateChange, d => days.Add(d));
            var date = new DateCtrler(ff);
            // The plain check publishes OnDateChange once per day; the second call on the same day
            // publishes nothing.
            date.CheckDatePass();
            date.CheckDatePass();
            Assert.Equal(new object[] { Timestamp.Day }, days);
            Assert.Equal(-1, date.GetDate("sign"));
            Assert.False(date.HasPass("sign"));
            // A keyed check passes once per day and records the day, so GetDate is -1 only before
            // the first pass.
            Assert.True(date.CheckDatePass("sign"));
            Assert.False(date.CheckDatePass("sign"));
            Assert.True(date.HasPass("sign"));

            // 存档停在昨天：重启后再次通过
            date.dict["sign"] = Timestamp.Day - 1;
            // "DateCtrler.cur_I" holds the last seen day. Setting both it and the "sign" entry to
            // yesterday makes the sign check and the day event pass again after the restart.
            PlayerPrefs.SetInt("DateCtrler.cur_I", Timestamp.Day - 1);
            Host.Setup(null, true);
            date = new DateCtrler(ff);
            Assert.True(date.CheckDatePass("sign"));
            date.CheckDatePass();
            Assert.Equal(2, days.Count);
        }
    }
}
