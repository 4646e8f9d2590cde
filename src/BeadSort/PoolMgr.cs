/*
 * Pools scene objects built from the prefabs that ResMgr loaded: one pool for the area billboard
 * and a dictionary of pools each for vacuums, beads and containers. Init fills them through the
 * base Create. The constructors differ only in where root comes from.
 */
using BeadSort.StageLv.Mono;
using MgrBase;
using System.Collections.Generic;
using UnityEngine;

namespace BeadSort
{
    public class PoolMgr : MgrBase.PoolMgr
    {
        public IObjectPool<AreaBillboard> areaBillboard;

        // 小球起点
        public Dictionary<string, IObjectPool<Vacuum>> vacuums;

        // 小球
        public Dictionary<string, IObjectPool<Bead>> beads;

        // 试管
        public Dictionary<string, IObjectPool<Container>> containers;

        public PoolMgr(Transform root)
        {
            this.root = root;
        }

        public PoolMgr(Transform parent, bool createRoot, string name = "PoolRoot")
        {
            // The new root is a child of parent, so it goes with the parent's hierarchy; GameMgr
            // passes its own transform.
            root = new GameObject(name).transform;
            root.parent = parent;
        }

        public PoolMgr(bool createRoot, string name = "PoolRoot")
        {
            root = new GameObject(name).transform;
            // With no parent, DontDestroyOnLoad keeps the root across scene loads.
            GameObject.DontDestroyOnLoad(root.gameObject);
        }

        public PoolMgr()
        {
        }

        /// <summary>
        /// Must run after ResMgr.LoadAll, because each pool is created from the matching res field.
        /// </summary>
        public void Init(ResMgr res)
        {
            Create(ref areaBillboard, res.areaBillboard, nameof(areaBillboard));
            Create(ref vacuums, res.vacuums, nameof(vacuums));
            Create(ref beads, res.beads, nameof(beads));
            Create(ref containers, res.containers, nameof(containers));
        }
    }
}
