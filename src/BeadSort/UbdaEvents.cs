/*
 * A catalogue of event descriptors, grouped into nested classes by category: stage progress,
 * button presses, other events, rewarded video ads and full-screen video ads. Each public static
 * field is a UBDA Lv2 object built from a group key, an event key, and two Chinese labels for the
 * group and the event.
 */
using UBDA;

namespace BeadSort
{
    public static class UbdaEvents
    {
        public class stage
        {
            /// <summary>
            /// Both keys come from nameof, so renaming a nested class or a field changes the
            /// strings that Lv2 receives.
            /// </summary>
            public static Lv2 into = new Lv2(nameof(stage), nameof(into), "关卡", "进入");
            public static Lv2 fin = new Lv2(nameof(stage), nameof(fin), "关卡", "完成");
        }
        public class button
        {
            public static Lv2 skip = new Lv2(nameof(button), nameof(skip), "按键", "跳过关卡");
            public static Lv2 retry = new Lv2(nameof(button), nameof(retry), "按键", "重玩");
            public static Lv2 next = new Lv2(nameof(button), nameof(next), "按键", "下一关");
            public static Lv2 adInToSp = new Lv2(nameof(button), nameof(adInToSp), "按键", "广告进入奖励关卡");
            public static Lv2 skipSp = new Lv2(nameof(button), nameof(skipSp), "按键", "跳过奖励关卡");
            public static Lv2 skinTrial = new Lv2(nameof(button), nameof(skinTrial), "按键", "皮肤试用");
            public static Lv2 fkbzTrial = new Lv2(nameof(button), nameof(fkbzTrial), "按键", "跳转搬砖");
        }
        public class ev
        {
            public static Lv2 intoFkbz = new Lv2(nameof(ev), nameof(intoFkbz), "事件", "进入搬砖");
            public static Lv2 leaveFkbz = new Lv2(nameof(ev), nameof(leaveFkbz), "事件", "离开搬砖");
        }
        public class rwVideoAd
        {
            /// <summary>
            /// The rewarded group has two entries, call and success; the full-screen group below
            /// has only call.
            /// </summary>
            public static Lv2 call = new Lv2(nameof(rwVideoAd), nameof(call), "激励广告", "发起广告");
            public static Lv2 success = new Lv2(nameof(rwVideoAd), nameof(success), "激励广告", "播放成功");
        }
        public class fsVideoAd
        {
            public static Lv2 call = new Lv2(nameof(fsVideoAd), nameof(call), "插屏广告", "发起广告");
        }
    }
}
