/*
 * Test harness that, in Start, parses the JSON asset into Root, builds CfgMgr, then picks and
 * initializes one stage. It then loads resources, creates the pool, shows StagePage and hands
 * everything to a new Ctrler. The order matters: the stage's Init reads CfgMgr's lookups, and the
 * pool is built from the loaded resources.
 */
using BeadSort.Config;
using BeadSort.StageLv;
using BeadSort.UI;
using InputModule;
using LitJson;
using UnityEngine;

namespace BeadSort.Demo
{
    public class StageTest : MonoBehaviour
    {
        public bool isLog;

        public TextAsset cfgJson;

        public int stageIndex;
        public bool isSpStage;
        public UIDragInputter input;

        public StagePage stagePage;

        public StageLv.Mono.Stage stage;
        public StageLv.Mono.Vacuum vacuum;
        public StageLv.Mono.Container container;

        // Start is called before the first frame update
        void Start()
        {
            var j = JsonMapper.ToObject<Config.JO.Root>(cfgJson.text);

            if (isLog)
            {
                j.LogAll();
            }

            CfgMgr mgr = new CfgMgr();
            mgr.Init(j);


            if (isLog)
            {
                mgr.LogAll();
            }

            // stageIndex must be in range for whichever array isSpStage picks.
            Config.Stage stageData = isSpStage ? mgr.spStages[stageIndex] : mgr.stages[stageIndex];
            // A special stage gets its index negated, so special stage 3 is stored as -3.
            stageData.Init(mgr, isSpStage ? -stageIndex : stageIndex);

            if (isLog)
            {
                stageData.LogAll();
            }

            ResMgr res = new ResMgr();
            res.LoadAll(mgr);
            
            PoolMgr pool = new PoolMgr(true, "PoolRoot");
            pool.Init(res);

            // The page is set up with no UIMgr.
            stagePage.Init((UIMgr)null);
            // The page opens showing zero stars.
            stagePage.Show(new UISwitchEvent { data = new StagePage.VO { isSpStage = isSpStage, stageIndex = stageIndex, starCount = 0, } });

            new Ctrler {
                stage = this.stage,
                vacuum = vacuum,
                container = container,
                page = stagePage,
                input = input,
                pool = pool,
                res = res
            }.Init(stageData, isSpStage, "");
        }
    }
}
