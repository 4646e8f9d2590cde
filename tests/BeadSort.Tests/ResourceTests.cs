/*
 * Loads the config, resources and pools outside a running game and checks that every bead,
 * container, background and vacuum the config names can be loaded and handed out. It then launches
 * and shows every panel in UIName and CommonUIName.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using BeadSort.Config;
using UnityEngine;
using Xunit;

namespace BeadSort.Tests
{
    public class ResourceTests : GameTest
    {
        [Fact]
        public void Every_prefab_the_config_names_loads_and_every_registered_ui_shows()
        {
            var cfg = new CfgMgr();
            cfg.LoadAndInitSelf();
            var res = new ResMgr();
            res.LoadAll(cfg);
            var pool = new PoolMgr(true);
            pool.Init(res);
            Assert.True(res.areaBillboard != null);
            Assert.All(cfg.beads.Keys, id => Assert.True(res.beads[id] != null && pool.beads[id].Get() != null));
            // Each container copy must hold at least as many Area components as its config's
            // areaCount.
            Assert.All(cfg.containers.Values, c => Assert.True(pool.containers[c.id].Get().GetComponentsInChildren<StageLv.Mono.Area>().Length >= c.areaCount));
            Assert.All(cfg.stageBgs.Keys, id => Assert.True(res.bgTxrs[id] != null && res.bgSps[id] != null));
            Assert.True(pool.vacuums["Default"].Get() != null && pool.vacuums["Trial"].Get() != null);

            Launch(0.1f);
            foreach (var name in Enum.GetNames(typeof(UIName)).Concat(Enum.GetNames(typeof(CommonUIName))))
            {
                Type vo = null;
                // The panel class is found by its enum name. The loop then walks it and its base
                // classes for the first nested type named VO.
                for (var t = typeof(GameMgr).Assembly.GetTypes().First(x => x.Name == name); vo == null && t != null; t = t.BaseType)
                    vo = t.GetNestedType("VO");
                // GetUninitializedObject builds the VO without running any constructor, so every
                // field keeps its default, and each panel must still show with it.
                var ui = Game.ui.ShowPanel(name, vo == null ? null : RuntimeHelpers.GetUninitializedObject(vo));
                Assert.True(ui != null && ui.gameObject.activeSelf, name);
            }
            Assert.Empty(errors);
        }
    }
}
