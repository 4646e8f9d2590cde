/*
 * Plays stages through the same paths a player uses. Pointer events go to the drag inputter, with
 * drag deltas scaled by the vacuum's moveScale. Trigger and collision messages are sent to the
 * vacuum, the areas and the stage edges in place of physics. The property helpers search the scene
 * on every access, so they always reach the stage currently loaded. The tests cover finishing a
 * stage and moving on, the vacuum's bounds and colour matching, counting and uncounting beads in
 * areas, and dropping again beads that hit the floor or leave the play area.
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
    public class PlayStageTests : GameTest
    {
        const string Page = "Canvas/UIRoot/StagePage(Clone)";

        /// <summary>
        /// FindObjectOfType runs on every access, so after a reload this returns the new stage.
        /// </summary>
        static Stage Stage { get { return Object.FindObjectOfType<Stage>(); } }
        static Vacuum Vacuum { get { return Stage.vacuumRoot.GetComponentInChildren<Vacuum>(); } }
        static Area[] Areas { get { return Stage.containerRoot.GetComponentsInChildren<Area>(); } }
        static Bead[] Beads { get { return Stage.containerRoot.GetComponentsInChildren<Bead>(); } }
        /// <summary>
        /// Only a bead's first collider is used in the messages.
        /// </summary>
        static Collider Col(Bead b) { return b.colliders[0]; }
        /// <summary>
        /// Matches by configured colour; First throws if no area has that colour.
        /// </summary>
        static Area AreaOf(Bead b) { return Areas.First(a => a.cfg.color == b.cfg.color); }
        static Toggle[] Toggles { get { return Find(Page + "/TglRootM").GetComponentsInChildren<Toggle>(); } }

        static UIDragInputter Input { get { return Find<UIDragInputter>("Canvas/Input"); } }
        static void Press() { Input.OnPointerDown(new PointerEventData(null)); }
        static void Release() { Input.OnPointerUp(new PointerEventData(null)); }
        /// <summary>
        /// The drag's y delta moves the vacuum along z.
        /// </summary>
        static void Drag(float dx, float dz) { Input.OnDrag(new PointerEventData(null) { delta = new Vector2(dx, dz) }); }
        // 把吸盘拖到 x/z 处（移动系数换算成像素）
        static void DragTo(Vector3 p)
        {
            var v = Vacuum;
            // The world distance divided by moveScale gives the pointer delta. For example, 2
            // units at a moveScale of 0.01 is a 200-pixel drag. The y difference is dropped.
            Drag((p.x - v.transform.position.x) / v.moveScale, (p.z - v.transform.position.z) / v.moveScale);
        }

        [Fact]
        public void A_stage_played_to_its_end_goes_on_to_the_next_stage()
        {
            // Zero-based index 1 starts 第2关, past the stage-1 guide.
            SetSave("curStage_I", 1);
            SetSave("FkbzCtrler.lvIndex_I", 2);   // 伴生游戏已结束：星星流程
            Launch();
            Assert.Equal("第2关", Find<Text>(Page + "/Top/LvTxt").text);
            // 每区不足十颗也全部生成
            foreach (var area in Areas)
                Assert.Equal(area.cfg.totleSpawnCount, area.spawnPos.GetComponentsInChildren<Bead>().Count(b => b.state == Bead.State.Free));

            var vacuum = Vacuum;
            // For each colour: select its toggle, draw all its beads, drag over the matching area,
            // release, then report every bead entering that area.
            foreach (var tgl in Toggles)
            {
                tgl.isOn = true;
                var color = tgl.GetComponent<StageBtnItem>().color;
                Assert.Equal(color, vacuum.color);
                var beads = Beads.Where(b => b.cfg.color == color).ToArray();
                var area = AreaOf(beads[0]);
                Press();
                // All beads of the colour are drawn in one press, and each must then be parented
                // under the vacuum's center.
                foreach (var b in beads) vacuum.trg.gameObject.SendMessage("OnTriggerEnter", Col(b));
                Assert.All(beads, b => Assert.Equal(vacuum.center, b.transform.parent));
                DragTo(area.transform.position);
                Release();
                foreach (var b in beads) area.gameObject.SendMessage("OnTriggerEnter", Col(b));
            }
            // 最后一颗结束关卡：吸盘关闭，输入解绑，结束面板播放动画后才出下一关按钮
            Assert.False(vacuum.gameObject.activeSelf);
            Press();
            Assert.False(vacuum.trg.enabled);
            // A full slider means every bead on the stage is counted.
            Assert.Equal(1, Find<Slider>(Page + "/Top/PcsSld").value);
            Assert.False(Find<EndPanel>("Canvas/UIRoot/EndPanel(Clone)").nextBtn.gameObject.activeSelf);
            // Four seconds lets the end panel's animation finish, after which the first star is
            // white and NextBtn can be clicked.
            Run(4);
            Assert.Equal(Color.white, Find<StagePage>(Page).star5Imgs[0].color);
            Click("Canvas/UIRoot/EndPanel(Clone)/NextBtn");
            Run(2);
            // Moving on to the next stage records an interstitial call.
            Assert.Contains(UnionSdkUtils.Calls, c => c.Method == "showInterstitial");
            Assert.Equal("第3关", Find<Text>(Page + "/Top/LvTxt").text);
            // Saved index 2 matches the 第3关 label.
            Assert.Equal(2, PlayerPrefs.GetInt("curStage_I"));
            Assert.Empty(errors);
        }

        [Fact]
        public void The_vacuum_moves_within_the_stage_bounds_and_draws_beads_of_its_colour()
        {
            Launch();
            var v = Vacuum;
            var tgls = Toggles;
            Press();
            Assert.True(v.trg.enabled);
            // 移动范围 MoveRange：中心 (0,3,0)，大小 (8,0,5)
            Drag(1e4f, 1e4f);
            // A huge drag clamps to the corner of MoveRange: the center (0,3,0) plus half the size
            // (8,0,5) gives (4,3,2.5).
            Assert.Equal(new Vector3(4, 3, 2.5f), v.transform.position);
            Drag(-1e4f, -1e4f);
            Drag(100, 0);
            // Clamped at (-4,3,-2.5), a 100-pixel x drag is expected to move x by exactly one
            // unit, to -3.
            Assert.Equal(new Vector3(-3, 3, -2.5f), v.transform.position);

            var same = Beads.First(b => b.cfg.color == v.color);
            var other = Beads.First(b => b.cfg.color != v.color);
            v.trg.gameObject.SendMessage("OnTriggerEnter", Col(same));
            v.trg.gameObject.SendMessage("OnTriggerEnter", Col(other));
            // Only the bead of the vacuum's colour is drawn; the other stays Free and keeps its
            // parent.
            Assert.Equal(Bead.State.Drawing, same.state);
            Assert.Equal(v.center, same.transform.parent);
            Assert.Equal(Bead.State.Free, other.state);
            Assert.NotEqual(v.center, other.transform.parent);
            // 松开：关闭吸盘，放下吸住的珠子
            Release();
            Assert.False(v.trg.enabled);
            Assert.Equal(Bead.State.Falldown, same.state);
            Assert.Equal(AreaOf(other).spawnPos, same.transform.parent);

            // 切换颜色再切回
            tgls[1].isOn = true;
            Assert.Equal(other.cfg.color, v.color);
            Press();
            v.trg.gameObject.SendMessage("OnTriggerEnter", Col(other));
            Assert.Equal(v.center, other.transform.parent);
            Release();
            tgls[0].isOn = true;
            // The toggles behave as a group: switching tgls[0] on turns tgls[1] off.
            Assert.False(tgls[1].isOn);
            Assert.Equal(same.cfg.color, v.color);
            Assert.Empty(errors);
        }

        [Fact]
        public void A_bead_in_the_area_of_its_colour_counts_and_leaving_uncounts()
        {
            Launch();
            var bead = Beads[0];
            var area = AreaOf(bead);
            // The wrong area must have a billboard, because its text is read below.
            var wrong = Areas.First(a => a != area && a.bb != null);
            var sld = Find<Slider>(Page + "/Top/PcsSld");
            wrong.gameObject.SendMessage("OnTriggerEnter", Col(bead));
            Assert.Equal(Bead.State.Free, bead.state);
            // A bead reported in an area of another colour stays Free, and neither that area's
            // percentage nor the slider changes.
            Assert.Equal("0%", wrong.bb.txt.text);
            Assert.Equal(0, sld.value);

            area.gameObject.SendMessage("OnTriggerEnter", Col(bead));
            Assert.Equal(Bead.State.Correct, bead.state);
            // One bead showing 10% means the area's percentage counts against ten beads on this
            // stage.
            Assert.Equal("10%", area.bb.txt.text);
            // The slider is the stage-wide share of counted beads, compared to four decimal
            // places.
            Assert.Equal(1f / Game.stage.usingCfg.totleBeadCount, sld.value, 4);
            // 已计入的珠子不再被吸走，也不因离开有效区而重落
            Press();
            Vacuum.trg.gameObject.SendMessage("OnTriggerEnter", Col(bead));
            Stage.triggerExit.gameObject.SendMessage("OnTriggerExit", Col(bead));
            Assert.Equal(Bead.State.Correct, bead.state);

            // Leaving its area is the one exit that uncounts a bead: it becomes Free again and
            // both displays return to 0.
            area.gameObject.SendMessage("OnTriggerExit", Col(bead));
            Assert.Equal(Bead.State.Free, bead.state);
            Assert.Equal("0%", area.bb.txt.text);
            Assert.Equal(0, sld.value);
            Assert.Empty(errors);
        }

        [Fact]
        public void A_bead_hitting_the_floor_or_leaving_the_play_area_drops_again_after_its_pause()
        {
            Launch();
            var beads = Beads;
            var floorHit = beads[0];
            var leaving = beads.Last();
            // The floor bead is moved first so the test can see it keep (6,0,6) during its pause.
            floorHit.transform.position = new Vector3(6, 0, 6);
            leaving.transform.position = new Vector3(0, 0, 9);
            Stage.collisionEnter.gameObject.SendMessage("OnCollisionEnter", new Collision(Col(floorHit)));
            Stage.triggerExit.gameObject.SendMessage("OnTriggerExit", Col(leaving));
            Run(1.5f);
            Assert.Equal(Bead.State.Droping, floorHit.state);
            Assert.Equal(new Vector3(6, 0, 6), floorHit.transform.position);
            // At 1.5 s the floor bead is still Droping and unmoved; by 4 s both beads are Free
            // again.
            Run(2.5f);
            foreach (var b in new[] { floorHit, leaving })
            {
                Assert.Equal(Bead.State.Free, b.state);
                // The area is found through the bead's parent, so this also checks the bead was
                // moved under a spawn point.
                var area = Areas.First(a => a.spawnPos == b.transform.parent);
                // The drop point is 0.5 above the area's dropPos, within 0.01.
                Assert.True(Vector3.Distance(area.dropPos.position + Vector3.up * 0.5f, b.transform.position) < 0.01f);
            }
            Assert.Empty(errors);
        }
    }
}
