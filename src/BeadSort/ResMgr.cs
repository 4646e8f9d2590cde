/*
 * Loads prefabs, textures and sprites from Resources into public fields that PoolMgr and the stage
 * read. LoadAll takes names either from fixed strings or from config value collections. The
 * private overloads turn those names or config entries into key selectors (id, or id and pfbName)
 * and hand them to the base Load with a folder path.
 */
using BeadSort.Config;
using MgrBase;
using System.Collections.Generic;
using UnityEngine;

namespace BeadSort
{
    public class ResMgr : MgrBase.ResMgr
    {
        public GameObject areaBillboard;

        // 小球起点
        public Dictionary<string, GameObject> vacuums;
      
        // 小球
        public Dictionary<string, GameObject> beads;

        // 试管
        public Dictionary<string, GameObject> containers;

        // 背景 - 贴图
        public Dictionary<string, Texture> bgTxrs;

        // 背景 - Sprite
        public Dictionary<string, Sprite> bgSps;

        public void LoadAll(CfgMgr cfg)
        {
            // 积分提示
            Load(ref areaBillboard, "Prefab/AreaBillboard");

            // 启动资源
            Load(ref vacuums, new string[] { "Default", "Trial"}, "Prefab/Vacuum/");
            // 小球
            Load(ref beads, cfg.beads.Values, "Prefab/Bead/");
            // 试管
            Load(ref containers, cfg.containers.Values, "Prefab/Container/");
            // 背景
            Load(ref bgTxrs, cfg.stageBgs.Values, "Texture/StageBg/");
            // The same names and folder are loaded twice, once as Texture and once as Sprite, into
            // separate dictionaries.
            Load(ref bgSps, cfg.stageBgs.Values, "Texture/StageBg/");
        }

        //======== 基础载入方法 ================
        private void Load<T>(ref T rsl, string path) where T : UnityEngine.Object
        {
            // Resources.Load returns null when no asset of type T is at the path, so the field can
            // end up null.
            rsl = Resources.Load<T>(path);
        }

        private void Load<T>(ref T[] rsls, IEnumerable<string> names, string path) where T : UnityEngine.Object
        {
            Load(ref rsls, names, path, s => s);
        }

        private void Load<T>(ref T[] rsls, IEnumerable<IdBase> cfgs, string path) where T : UnityEngine.Object
        {
            Load(ref rsls, cfgs, path, c => c.id);
        }

        private void Load<T>(ref Dictionary<string, T> rsls, IEnumerable<string> names, string path) where T : UnityEngine.Object
        {
            Load(ref rsls, names, path, s => s);
        }

        private void Load<T>(ref Dictionary<string, T> rsls, IEnumerable<IdBase> cfgs, string path) where T : UnityEngine.Object
        {
            Load(ref rsls, cfgs, path, c => c.id);
        }

        private void Load<T>(ref Dictionary<string, T> rsls, IEnumerable<PfbBase> cfgs, string path) where T : UnityEngine.Object
        {
            // Config entries with a prefab name pass two selectors: id for the key and pfbName as
            // the second.
            Load(ref rsls, cfgs, path, c => c.id, c => c.pfbName);
        }
    }
}
