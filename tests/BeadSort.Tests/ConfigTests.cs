/*
 * Checks the stage config. CfgMgr loads the rows and groups them into stages by sort, and
 * Stage.Init totals how many beads each area spawns and receives. The second test builds a
 * two-area stage by hand so those totals can be traced.
 */
using System.Linq;
using BeadSort.Config;
using Xunit;

namespace BeadSort.Tests
{
    public class ConfigTests : GameTest
    {
        [Fact]
        public void Config_groups_rows_by_sort_and_counts_what_each_area_receives()
        {
            var cfg = new CfgMgr();
            cfg.LoadAndInitSelf();
            Assert.True(cfg.stages.Count >= 6 && cfg.spStages.Count >= 2);
            Assert.DoesNotContain(cfg.stages, s => s.sort == 0);
            // Stages must come out already in ascending sort order.
            Assert.Equal(cfg.stages.Select(s => s.sort).OrderBy(s => s), cfg.stages.Select(s => s.sort));
            foreach (var s in cfg.stages.Concat(cfg.spStages))
            {
                s.Init(cfg, 0);
                // Every bead spawned must be received by some area, so both sums equal the stage
                // total.
                Assert.Equal(s.totleBeadCount, s.areas.Sum(a => a.totleSpawnCount));
                Assert.Equal(s.totleBeadCount, s.areas.Sum(a => a.totleReceiveCount));
            }
            Assert.Empty(errors);
        }

        [Fact]
        public void An_area_receives_the_beads_of_its_colour_dropped_elsewhere()
        {
            var cfg = new CfgMgr();
            cfg.LoadAndInitSelf();
            var jo = cfg.jo;
            string red = jo.colorSets[0].id, blue = jo.colorSets[1].id, bead = jo.beads[0].id;
            var rows = new[]
            {
                new BeadSort.Config.JO.Stage { sort = 1, containerId = jo.containers[0].id, bgId = jo.stageBgs[0].id, areaIndex = 0, areaColorId = red, dropBeadId = bead, dropBeadColorId = blue, dropCount = 5 },
                new BeadSort.Config.JO.Stage { sort = 1, containerId = jo.containers[0].id, bgId = jo.stageBgs[0].id, areaIndex = 1, areaColorId = blue, dropBeadId = bead, dropBeadColorId = red, dropCount = 3 },
            };
            var stage = new Stage(rows.ToList(), 1);
            stage.Init(cfg, 0);
            // Area 0 drops 5 blue and area 1 drops 3 red, 8 in all. Red area 0 receives the 3 red
            // and blue area 1 receives the 5 blue.
            Assert.Equal(8, stage.totleBeadCount);
            Assert.Equal(new[] { 5, 3 }, stage.areas.Select(a => a.totleSpawnCount));
            Assert.Equal(new[] { 3, 5 }, stage.areas.Select(a => a.totleReceiveCount));
            Assert.Empty(errors);

            // 没有同色区域的珠子：记录错误
            rows[1].areaColorId = jo.colorSets[2].id;
            new Stage(rows.ToList(), 1).Init(cfg, 0);
            Assert.Single(errors);
        }
    }
}
