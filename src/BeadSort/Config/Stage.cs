/*
 * Builds a stage's runtime layout from its JSON rows. Init looks up the container and background
 * by the first row's ids, groups rows by area index, and gives each area a color and its bead drop
 * sets. A second pass adds each set's count to the area whose color matches the set's color, so
 * totleReceiveCount counts beads of an area's color no matter which area drops them. The color
 * lookup is static, so all Stage instances share it, and Init clears it first. Errors are logged
 * rather than thrown, and isInit is set even after a failure, so later Init calls return at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BeadSort.Config
{
    public class Stage : SortBase
    {
        private bool isInit = false;

        /// <summary>
        /// Keyed by color; if two areas share a color, the later area index replaces the earlier
        /// one.
        /// </summary>
        private static Dictionary<ColorSet, Area> areaByColor = new Dictionary<ColorSet, Area>();

        public List<JO.Stage> jos;

        [Header("序号")]
        public int index;

        [Header("全部珠数")]
        public int totleBeadCount;

        [Header("容器配置")]
        public Container container;

        [Header("背景配置")]
        public StageBg bg;

        [Header("容器的区域")]
        public Area[] areas;

        public Stage(List<JO.Stage> jos, int sort)
        {
            this.jos = jos;
            this.sort = sort;
        }

        public void Init(CfgMgr mgr, int index)
        {
            if (isInit)
            {
                return;
            }
            this.index = index;

            try
            {
                areaByColor.Clear();

                // An empty jos list throws here and ends up in the catch below.
                container = mgr.containers[jos[0].containerId];
                bg = mgr.stageBgs[jos[0].bgId];

                Dictionary<int, List<JO.Stage>> rowsByArea = Util.List.ToDictList(jos, i => i.areaIndex);
                foreach (var item in rowsByArea)
                {
                }

                // Areas with no rows keep ColorSet.Default and no sets, and rows whose areaIndex
                // is at least areaCount are never read.
                areas = new Area[container.areaCount];
                for (int i = 0; i < areas.Length; i++)
                {
                    Area area = areas[i] = new Area();

                    List<JO.Stage> ls;
                    if (rowsByArea.TryGetValue(i, out ls))
                    {
                        // Only the first row of an area sets its color; color ids on later rows
                        // are ignored.
                        if (ls[0].areaColorId != null)
                        {
                            area.color = mgr.colorSets[ls[0].areaColorId];
                            areaByColor[area.color] = area;
                        }

                        for (int j = 0; j < ls.Count; j++)
                        {
                            var cur = ls[j];
                            // A row lacking either drop id adds no beads, so it can serve only to
                            // carry the area color.
                            if(cur.dropBeadColorId!=null&&cur.dropBeadId!=null)
                            {
                                totleBeadCount += cur.dropCount;
                                area.totleSpawnCount += cur.dropCount;
                                area.beadSets.Add(new BeadSet { bead = mgr.beads[cur.dropBeadId], color = mgr.colorSets[cur.dropBeadColorId], count = cur.dropCount, });
                            }
                        }
                    }
                }

                for (int i = 0; i < areas.Length; i++)
                {
                    Area area = areas[i];
                    for (int j = 0; j < area.beadSets.Count; j++)
                    {
                        BeadSet set = area.beadSets[j];
                        // Example: area 0 is red and drops 5 blue beads, area 1 is blue, so area 1
                        // gets 5 added. A set whose color has no area throws KeyNotFoundException,
                        // leaving the totals partly filled.
                        areaByColor[set.color].totleReceiveCount += set.count;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                LogAll();
                LogJos();
            }

            // Reached after the catch as well, so a failed Init is not retried.
            isInit = true;
        }

        public void LogJos()
        {
            if(jos!=null)
            {
                for (int i = 0; i < jos.Count; i++)
                {
                }
            }
        }
        public void LogAll()
        {
        }
    }

    public class Area
    {
        [Header("区域颜色配置")]
        public ColorSet color = ColorSet.Default;

        [Header("区域掉落小珠")]
        public List<BeadSet> beadSets = new List<BeadSet>();

        /// <summary>
        /// Beads this area drops, summed from its own sets.
        /// </summary>
        public int totleSpawnCount = 0;
        /// <summary>
        /// Beads of this area's color dropped by any area, filled by Init's second pass.
        /// </summary>
        public int totleReceiveCount = 0;


        public void LogAll()
        {
        }
    }

    public class BeadSet
    {
        [Header("小珠配置")]
        public Bead bead;

        [Header("小珠颜色配置")]
        public ColorSet color;

        [Header("掉落数量")]
        public int count;
    }
}
