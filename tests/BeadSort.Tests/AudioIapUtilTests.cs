/*
 * Checks the audio manager, the purchase dialog, the tracker and the Util, RandomEx and GizmoUtil
 * helpers against stubbed Unity and Android types. Most tests build their objects directly. Only
 * the purchase test launches the game, because its dialog lives under the UI root. Several tests
 * end by asserting that nothing was logged to errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs.Android;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BeadSort.Tests
{
    public class AudioIapUtilTests : GameTest
    {
        [Fact]
        public void Audio_plays_music_and_effects_unless_muted_and_resumes_the_music_after()
        {
            var go = new GameObject("Audio");
            AudioSource bgm = go.AddComponent<AudioSource>(), se = go.AddComponent<AudioSource>();
            AudioClip song = new AudioClip(), win = new AudioClip();
            var audio = new AudioMgr();
            audio.Init(new AudioMgr.Config
            {
                bgmAs = bgm, seAs = se,
                bgmClips = new Dictionary<string, AudioClip> { { "Common", song } },
                seClips = new Dictionary<string, AudioClip> { { "Win", win } },
            });
            // Init must set the music source to loop.
            Assert.True(bgm.loop);
            audio.PlayBgm(BGM.Common);
            audio.PlaySe(SE.Win);
            // An unknown effect name is ignored: se.played still holds only win, and errors stays
            // empty.
            audio.PlaySe("Missing");
            Assert.True(bgm.isPlaying);
            Assert.Same(song, bgm.clip);
            Assert.Equal(new[] { win }, se.played);

            // Setting tempMute stops the music at once, and the PlaySe below adds nothing to
            // se.played.
            audio.tempMute = true;
            Assert.False(bgm.isPlaying);
            audio.PlaySe(SE.Win);
            audio.tempMute = false;
            Assert.True(bgm.isPlaying);
            // While mute is set, clearing tempMute must not restart the music; only clearing mute
            // does, and just the first Win reaches se.played.
            audio.mute = true;
            audio.tempMute = true;
            audio.tempMute = false;
            audio.PlaySe(SE.Win);
            Assert.False(bgm.isPlaying);
            audio.mute = false;
            Assert.True(bgm.isPlaying);
            Assert.Single(se.played);
            Assert.Empty(errors);
        }

        [Fact]
        public void A_purchase_waits_for_the_dialog_answer()
        {
            const string Dlg = "Canvas/UIRoot/ChoosePanel(Clone)";
            Launch();
            PlatformTools.InitIAP(Game.ui);
            IAPResult got = null;
            // got stays null until the dialog is answered, even after a second of game time has
            // run.
            PlatformTools.BuyProduct(PlatformTools.IAPType.GoldM, r => got = r);
            Assert.Equal("是否购买", Find<Text>(Dlg + "/Box/MsgTxt").text);
            Run(1f);
            Assert.Null(got);
            Click(Dlg + "/Box/YesBtn");
            Assert.True(got.isSuccess);
            Assert.Null(GameObject.Find(Dlg));

            got = null;
            PlatformTools.BuyProduct(PlatformTools.IAPType.GoldS, r => got = r);
            Click(Dlg + "/Box/NoBtn");
            // Declining reports a failure with the reason NotCpl.
            Assert.Equal((false, IAPFailReason.NotCpl), (got.isSuccess, got.failReason));

            // 未登记的商品：不弹窗，也不回调
            got = null;
            PlatformTools.BuyProduct(PlatformTools.IAPType.NoAds, r => got = r);
            Run(0.5f);
            Assert.Null(got);
            Assert.Null(GameObject.Find(Dlg));
            Assert.Empty(errors);
        }

        [Fact]
        public void The_tracker_sends_events_through_the_sdk_plugin()
        {
            // CallEvent must reach the plugin as a UMEvent call whose first argument is the event
            // name.
            new WonderTracker().CallEvent("stage_start");
            Assert.Contains(UnionSdkUtils.Calls, c => c.Method == "UMEvent" && (string)c.Args[0] == "stage_start");
        }

        [Fact]
        public void Util_helpers_parse_colours_group_rows_and_place_children()
        {
            // Hex input may start with # or omit it. The expected colours all have the default
            // alpha of 1, including the one parsed from the eight-digit string.
            Assert.Equal(new Color(1, 128 / 255f, 0), Util.Color.Parse("#FF8000"));
            Assert.Equal(new Color(0, 1, 0), Util.Color.Parse("00FF00CC"));
            Assert.Equal(new Color(0, 0, 1), Util.Color.Parse(0x0000FF));
            var rows = new[] { "a1", "b1", "a2" };
            // ToDict keeps the last row for each key, so 'a' maps to a2. ToDictList keeps all rows
            // in order. ToDictDict nests by a second key, here length 2.
            Assert.Equal("a2", Util.List.ToDict(rows, r => r[0])['a']);
            Assert.Equal(new[] { "a1", "a2" }, Util.List.ToDictList(rows.ToList(), r => r[0])['a']);
            Assert.Equal("a2", Util.List.ToDictDict(rows, r => r[0], r => r.Length)['a'][2]);
            // An index past the end yields the last element, so 9 gives 3.
            Assert.Equal(3, Util.List.GetIndexOrLast(new List<int> { 1, 2, 3 }, 9));
            // To2X(5, 4) is 5 in binary padded to four digits, 0101; ToFix keeps two decimals;
            // Cutter keeps the first two characters.
            Assert.Equal(("0101", "3.14", "ab"), (Util.String.To2X(5, 4), Util.String.ToFix(3.14159f, 2), Util.String.Cutter("abc", 2)));
            Assert.Equal("1,2", Util.String.ToString(new[] { 1, 2 }));

            var pts = new List<Vector3>();
            // Four points on a radius-2 circle in the XZ plane: point 1 lies at z = 2 with a y
            // rotation of -90, and point 2 lies at x = -2.
            Util.Math.CircleXZ(4, 2, (i, p, r) => { pts.Add(p); if (i == 1) Assert.Equal(-90, r.y, 3); });
            Assert.Equal(2, pts[1].z, 3);
            Assert.Equal(-2, pts[2].x, 3);

            var root = new GameObject("Root").transform;
            root.position = new Vector3(5, 0, 0);
            root.rotation = Quaternion.Euler(0, 90, 0);
            var child = new GameObject("Child").transform;
            child.position = Vector3.one;
            child.localScale = Vector3.one * 2;
            // After SetParent001 the child sits exactly on the moved and rotated root, with unit
            // scale instead of its earlier scale of 2.
            Util.SetParent001(child, root);
            Assert.Equal((root.position, root.rotation, Vector3.one), (child.position, child.rotation, child.localScale));
            Assert.Equal("Root/Child", Util.GetFullPath(child.gameObject));
            Util.SetLayerAllChild(root, 5);
            Assert.Equal(5, child.gameObject.layer);
            Util.DestoryAllChild(root);
            // Destruction takes effect later, so the child count is read only after a short Run.
            Run(0.04f);
            Assert.Equal(0, root.childCount);

            var rt = new GameObject("Rt", typeof(RectTransform)).GetComponent<RectTransform>();
            // The anchors span 0,0 to 1,1, the x size delta is -20 and the pivot is centred.
            Util.RT.Set(rt, 0, 0, 1, 1, sdx: -20, px: 0.5f, py: 0.5f);
            Assert.Equal((Vector2.one, new Vector2(-20, 0), new Vector2(0.5f, 0.5f)), (rt.anchorMax, rt.sizeDelta, rt.pivot));
        }

        [Fact]
        public void Random_helpers_stay_in_their_ranges_and_cover_both_signs()
        {
            // The fixed seed makes the 200 draws repeatable.
            UnityEngine.Random.InitState(7);
            // An empty array gives null and a null list gives default(int), 0.
            Assert.Null(RandomEx.Range(new string[0]));
            Assert.Equal(0, RandomEx.Range((List<int>)null));
            var seen = new HashSet<object>();
            for (int i = 0; i < 200; i++)
            {
                var s = RandomEx.Split(10, 0.3f);
                // Split(10, 0.3f) must give a magnitude between 3 and 10, of either sign.
                Assert.InRange(Mathf.Abs(s), 3, 10);
                seen.Add(Math.Sign(s));
                seen.Add(RandomEx.Range(new[] { "x", "y", "z" }));
                seen.Add(Util.Random.List(new List<string> { "p", "q" }));
                seen.Add(RandomEx.Bool);
                seen.Add(RandomEx.Signum1 > 0 ? "+" : "-");
            }
            // Eleven distinct values means every outcome appeared: signs 1 and -1, x, y and z, p
            // and q, true and false, and + and -.
            Assert.Equal(11, seen.Count);
        }

        [Fact]
        public void Gizmo_lines_run_from_their_start_to_their_end()
        {
            Vector3 f = Vector3.zero, t = new Vector3(9, 0, 0);
            Gizmos.color = Color.green;
            // DrawColorLine must split the line into chained 1-unit segments, begin with the first
            // colour, and leave Gizmos.color as it found it.
            GizmoUtil.DrawColorLine(f, t, Color.red, Color.blue);
            Assert.Equal((f, t), (Gizmos.lines[0].from, Gizmos.lines.Last().to));
            for (int i = 1; i < Gizmos.lines.Count; i++) Assert.Equal(Gizmos.lines[i - 1].to, Gizmos.lines[i].from);
            // 等长的段，最后一段不越过终点
            Assert.All(Gizmos.lines, l => Assert.Equal(1, Vector3.Distance(l.from, l.to), 3));
            Assert.Equal(Color.red, Gizmos.lineColors[0]);
            Assert.Equal(Color.green, Gizmos.color);

            Gizmos.lines.Clear();
            Gizmos.lineColors.Clear();
            GizmoUtil.DrawQLine(f, t, Color.red, Color.blue);
            // DrawQLine draws six segments from f to t. The third segment ends at y = 1, so the
            // line bends, and the last segment uses the end colour.
            Assert.Equal((6, f, t), (Gizmos.lines.Count, Gizmos.lines[0].from, Gizmos.lines[5].to));
            Assert.Equal(1, Gizmos.lines[2].to.y);
            Assert.Equal(Color.blue, Gizmos.lineColors[5]);
            Gizmos.lines.Clear();
            // A 20-unit dashed line comes out as two segments.
            GizmoUtil.DrawDashLine(f, new Vector3(20, 0, 0));
            Assert.Equal(2, Gizmos.lines.Count);
        }
    }
}
