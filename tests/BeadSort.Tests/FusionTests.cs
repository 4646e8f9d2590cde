/*
 * Runs the FusionDemo host scene and moves in and out of the bead game. The bead button hides the
 * host and loads the Stage scene with the Tgds stage page. The jump buttons on that page and on
 * the Tgds end panel return to the host and deactivate the game. The host's own level text, 第2关,
 * survives the round trip.
 */
using System;
using System.Linq;
using BeadSort.StageLv.Mono;
using BeadSort.UI;
using BeadSortExample;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace BeadSort.Tests
{
    public class FusionTests : GameTest
    {
        const string Page = "Canvas/UIRoot/TgdsStagePage(Clone)";

        [Fact]
        public void The_demo_host_jumps_into_the_bead_game_and_back()
        {
            Host.Start("FusionDemo");
            Run(0.1f);
            var host = Find("Test");
            Click("Test/NextBtn");
            Assert.Equal("第2关", Find<Text>("Test/LvTxt").text);

            // 珠子按钮：隐藏宿主，启动搬珠游戏（Tgds 关卡页）
            Click("Test/BeadBtn");
            Assert.False(host.activeSelf);
            Run(5);
            Assert.Equal("Stage", SceneManager.GetActiveScene().name);
            Assert.Equal("第1关", Find<Text>(Page + "/Top/LvTxt").text);

            // 跳转按钮：回到宿主，游戏停用
            Click(Page + "/JumpBtn");
            Run(0.5f);
            Assert.True(host.activeSelf);
            Assert.False(Game.gameObject.activeSelf);
            Assert.Equal("第2关", Find<Text>("Test/LvTxt").text);

            // 再进入：新的 Stage 场景重开当前关
            var oldStage = UnityEngine.Object.FindObjectOfType<Stage>();
            Click("Test/BeadBtn");
            Run(5);
            Assert.True(Game.gameObject.activeSelf);
            Assert.True(oldStage == null);
            // The new stage must already have beads placed under its container root.
            Assert.NotEmpty(UnityEngine.Object.FindObjectOfType<Stage>().containerRoot.GetComponentsInChildren<Bead>());
            Find<TgdsStagePage>(Page);

            // 完成关卡：Tgds 结算面板，它的跳转按钮也回到宿主
            FinishStage();
            Run(4);
            Click("Canvas/UIRoot/TgdsEndPanel(Clone)/JumpBtn");
            Run(0.5f);
            Assert.True(host.activeSelf);
            Assert.False(Game.gameObject.activeSelf);
            Assert.Empty(errors);
        }
    }
}
