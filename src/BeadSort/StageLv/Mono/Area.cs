/*
 * A target zone for beads of one colour. Set applies the colour config and attaches an optional
 * billboard, and Spawn or Spawn_Circle then releases the configured beads from the spawn point
 * toward the drop point. A trigger counts a bead of the matching colour in when it enters and out
 * when it leaves. It updates its own billboard and passes each change to onBeadAdd or onBeadSub.
 * Dispose resets the per-stage state so the area can be used again.
 */
using BeadSort.Config;
using PhysicsEx;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BeadSort.StageLv.Mono
{
    public class Area : Base
    {
        [Header("小珠生成位置")]
        public Transform spawnPos;
        [Header("小珠掉落位置")]
        public Transform dropPos;
        [Header("UI的位置")]
        public Transform bbRoot;
        [Header("渲染组, 改变颜色")]
        public Renderer[] renderers;
        [Header("调试用")]
        public AreaBillboard bb;
        [Header("调试用")]
        public Config.Area cfg;

        // 接收量
        public float received;
        //--- 动作
        public Action<Bead> onBeadAdd;
        public Action<Bead> onBeadSub;

        public void Set(Config.Area cfg, AreaBillboard bb, bool isRotate)
        {
            this.cfg = cfg;

            SetColor(cfg.color.beadColor, cfg.color.beadEmiColor);
            if (bb != null)
            {
                this.bb = bb;
                bb.SetParent0(bbRoot);
                // The billboard turns with the camera only on rotating stages, because
                // AreaBillboard.Update is what turns it.
                bb.enabled = isRotate;
            }
        }

        public void Dispose()
        {
            bb = null;
            cfg = null;
            received = 0;
        }

        void SetColor(Color color)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material.color = color;
            }
        }
        /// <summary>
        /// Reading Renderer.material gives each renderer its own material instance, so tinting one
        /// area does not change others that share the asset.
        /// </summary>
        void SetColor(Color color, Color emiColor)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                var r = renderers[i];
                var mat = r.material;
                mat.color = color;
                mat.SetColor("_EmissionColor", emiColor);
            }
        }

        public void Spawn_Circle(Dictionary<string, IObjectPool<Bead>> pools, float interval, float delay)
        {
            StartCoroutine(Spawn_Circle(Combine(cfg), pools, interval, delay));
        }
        public void Spawn(Dictionary<string, IObjectPool<Bead>> pools, float interval, float delay)
        {
            StartCoroutine(Spawn(Combine(cfg), pools, interval, delay));
        }

        /// <summary>
        /// Keeps the first set's beads in order and inserts every bead of each later set at a
        /// random place. For example, A×3 then B×2 could give A B A A B. The spawners pop from the
        /// end, so beads come out in reverse list order.
        /// </summary>
        List<BeadSet> Combine(Config.Area cfg)
        {
            var list = new List<BeadSet>();
            if (cfg.beadSets.Count == 0)
                return list;
            var cur = cfg.beadSets[0];
            for (int i = 0; i < cur.count; i++)
            {
                list.Add(cur);
            }
            if (cfg.beadSets.Count == 1)
                return list;
            for (int i = 1; i < cfg.beadSets.Count; i++)
            {
                cur = cfg.beadSets[i];
                for (int j = 0; j < cur.count; j++)
                {
                    // The int Range excludes its max, so Count + 1 lets an insert land in any
                    // place, the end included.
                    list.Insert(UnityEngine.Random.Range(0, list.Count + 1), cur);
                }
            }

            return list;
        }

        System.Collections.IEnumerator Spawn_Circle(List<BeadSet> sets, Dictionary<string, IObjectPool<Bead>> pools, float interval, float delay)
        {
            var cPosF = spawnPos.position;
            var cPosT = dropPos.position;

            var distance = Vector3.Distance(cPosF, cPosT);

            var count = sets.Count;

            var r = GlobalConfig.Stage.beadCircleSpawnR;
            var maxPreLine = GlobalConfig.Stage.beadCircleSpawnPreLine;
            // A real division, so a partial line still counts as a line.
            var lineCount = Mathf.CeilToInt((float)count / maxPreLine);
            var posFs = new Vector3[lineCount];
            var posTs = new Vector3[lineCount];
            if (lineCount == 1)
            {
                posFs[0] = cPosF;
                posTs[0] = cPosT;
            }
            else
            {
                // With more than one line, the line positions lie on a circle of radius r around
                // both the spawn and drop centres, and both ends use the same offset.
                Util.Math.CircleXZ(lineCount, r, (i, p) =>
                {
                    posFs[i] = cPosF + p;
                    posTs[i] = cPosT + p;
                });
            }

            int round = -1;
            yield return new WaitForSeconds(delay);
            // Nothing is yielded inside this loop, so after the delay every bead is placed in the
            // same frame.
            while (sets.Count > 0)
            {
                var set = sets[sets.Count - 1];
                sets.RemoveAt(sets.Count - 1);
                // Spreads beads across the lines in turn; each time the remainder is 0 a new round
                // begins, and the first bead begins round 0 even when the first round is partial.
                var lineIndex = sets.Count % lineCount;
                if (lineIndex == 0 || round < 0) round++;
                var bead = pools[set.bead.id].Get();
                bead.Init(set);
                // Later rounds start further along the line from spawn toward drop. Round 3 with
                // 10 per line starts 30% of the way, so beads stack along each line instead of
                // overlapping.
                bead.SetDroping_Circle(spawnPos, dropPos, Vector3.Lerp(posFs[lineIndex], posTs[lineIndex], (float)round / maxPreLine), posTs[lineIndex], distance);
            }
        }

        System.Collections.IEnumerator Spawn(List<BeadSet> sets, Dictionary<string, IObjectPool<Bead>> pools, float interval, float delay)
        {
            yield return new WaitForSeconds(delay);
            while (sets.Count > 0)
            {
                var set = sets[sets.Count - 1];
                sets.RemoveAt(sets.Count - 1);

                var bead = pools[set.bead.id].Get();
                bead.Init(set);
                bead.SetDroping(spawnPos, dropPos);

                yield return new WaitForSeconds(interval);
            }
        }

        protected override void OnAnyTriggerEnter(Collider other)
        {
            // The name check comes before GetComponent, so colliders other than beads are rejected
            // cheaply.
            if (!other.gameObject.name.StartsWith(Bead.KEY)) return;
            var bead = other.gameObject.GetComponent<Bead>();
            if (!bead) return;
            // Only beads of this area's colour count; others pass through without changing the
            // count.
            if (bead.cfg.color != cfg.color) return;
            bead.SetCorrectOn();
            received++;
            bb.SetPcs(received / cfg.totleReceiveCount);
            onBeadAdd?.Invoke(bead);
        }

        protected override void OnAnyTriggerExit(Collider other)
        {
            if (!other.gameObject.name.StartsWith(Bead.KEY)) return;
            var bead = other.gameObject.GetComponent<Bead>();
            if (!bead) return;
            if (bead.cfg.color != cfg.color) return;
            bead.SetCorrectOff();
            // This mirrors the enter handler, so a matching bead that leaves the area is no longer
            // counted.
            received--;
            bb.SetPcs(received / cfg.totleReceiveCount);
            onBeadSub?.Invoke(bead);
        }
    }
}
