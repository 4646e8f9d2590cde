/*
 * Runs one stage from setup to finish and counts sorted beads across all areas. Init takes a
 * container and vacuum from the pools, sets up the stage and each area, starts bead spawning and
 * sets a timer. When the timer fires, the stage animation plays and then input is bound. Each area
 * reports a matching bead entering or leaving, which moves a shared counter, updates the page and
 * ends the stage once every bead is in place. ForceEnd and Dispose undo the bindings, and Dispose
 * also clears the references so the next Init fetches new objects.
 */
using BeadSort.Config;
using BeadSort.StageLv.Mono;
using BeadSort.UI;
using DG.Tweening;
using InputModule;
using System;
using System.Collections.Generic;
using UnityEngine;
using Bead = BeadSort.StageLv.Mono.Bead;
using Container = BeadSort.StageLv.Mono.Container;
namespace BeadSort.StageLv
{
    public class Ctrler
    {
        public Mono.Stage stage;

        public Vacuum vacuum;
        public Container container;
        public InputBase input;
        public StagePage page;
        public PoolMgr pool;
        public ResMgr res;
        public Camera camera;
        public BeadSort.Config.Stage cfg;

        public Action onEnd;
        /// <summary>
        /// A float so that dividing it by the total gives a fraction for the page; for example, 15
        /// of 60 gives 0.25.
        /// </summary>
        float receivedBeadCount;

        /// <summary>
        /// Objects already set on the controller are reused, and only missing ones are fetched.
        /// Requires at least one area with a colour other than ColorSet.Default, because colors[0]
        /// is read at the end.
        /// </summary>
        public void Init(Config.Stage cfg, bool isSpStage, string vacuumId)
        {
            KeepMoveRb.Init();
            this.cfg = cfg;
            //-
            if (!container)
            {
                container = pool.containers[cfg.container.id].Get();
            }
            if (!vacuum)
            {
                vacuum = pool.vacuums[vacuumId].Get();
            }
            if (!stage)
            {
                stage = GameObject.FindObjectOfType<Mono.Stage>();
            }
            if (!camera)
            {
                camera = Camera.main;
            }
            // The page's colour switch now drives this vacuum; Dispose clears this binding again.
            page.onVC = vacuum.SetColor;
            stage.cfg = cfg;
            // Special stages use a sprite background from res.bgSps, and other stages use a
            // texture from res.bgTxrs, keyed by the same bg id.
            if (isSpStage)
                stage.Init(res.bgSps[cfg.bg.id], vacuum, container.transform, isSpStage);
            else
                stage.Init(res.bgTxrs[cfg.bg.id], vacuum, container.transform, isSpStage);
            stage.onBeadDropGround = OnBeadDropGround;


            container.cover?.SetActive(true);

            //--- 区域
            var areas = container.areas;

            // How long to wait before the stage animation. Circle mode uses the fixed drop time,
            // and the other mode uses the longest spawn of any area.
            var totleSpawTime = 0f;
            if (GlobalConfig.Stage.useSpawnCircle)
                totleSpawTime = GlobalConfig.Stage.beadSpawnDropTime;
            //-
            var colors = new List<ColorSet>();

            // Staggers the areas' start times within one spawn interval; for example, an interval
            // of 0.3 with 3 areas starts the areas at 0, 0.1 and 0.2.
            var disDelay = GlobalConfig.Stage.beadSpawnInterval / areas.Length;
            for (int i = 0; i < areas.Length; i++)
            {
                var area = areas[i];
                area.onBeadAdd = OnBeadAdd;
                area.onBeadSub = OnBeadSub;
                // Areas and cfg.areas are matched by index, so the config needs at least as many
                // entries as the container has areas.
                var aCfg = cfg.areas[i];
                AreaBillboard bb = null;
                // Areas with the default colour get no billboard and add no colour to the page, so
                // their bb stays null.
                if (aCfg.color != ColorSet.Default)
                {
                    colors.Add(aCfg.color);

                    bb = pool.areaBillboard.Get();
                    bb.Init(camera.transform, aCfg.color.uiColor);
                }

                area.Set(aCfg, bb, isSpStage);

                if (GlobalConfig.Stage.useSpawnCircle)
                    area.Spawn_Circle(pool.beads, GlobalConfig.Stage.beadSpawnInterval, disDelay * i);
                else
                {
                    area.Spawn(pool.beads, GlobalConfig.Stage.beadSpawnInterval, disDelay * i);
                    // For example, 20 beads at a 0.3 interval with a 1s drop time finish at 7s,
                    // and the largest such value across areas wins.
                    var dropEndTime = aCfg.totleSpawnCount * GlobalConfig.Stage.beadSpawnInterval + GlobalConfig.Stage.beadSpawnDropTime;
                    if (totleSpawTime < dropEndTime) totleSpawTime = dropEndTime;
                }
            }
            page.SetColors(colors);

            vacuum.SetColor(colors[0]);
            // The extra second gives the last beads time to settle before the stage animation
            // starts.
            Timer.SetTimeOut(OnBeadDropEnd, totleSpawTime + 1);
        }

        void OnBeadDropEnd()
        {
            stage.StartAnime().onComplete = BindInput;
        }
        void BindInput()
        {
            vacuum.OnStageStart();
            input.listener.Listen(true, vacuum);
            // If the button is already held when input is bound, a down event is sent so the
            // vacuum starts at once and needs no new press.
            if (Input.GetMouseButton(0))
                vacuum.OnInputDown(Vector3.zero);
            container.cover?.SetActive(false);
            page.OnStageReady();
        }
        void OnBeadDropGround(Bead bead)
        {
            bead.SetReDroping();
        }

        void OnBeadAdd(Bead bead)
        {
            // Equality with the total is the only end condition, so the stage ends the moment
            // every bead is counted.
            receivedBeadCount = receivedBeadCount + 1;
            page.SetPcs(receivedBeadCount / cfg.totleBeadCount);
            if (receivedBeadCount == cfg.totleBeadCount)
                OnEnd();
        }
        void OnBeadSub(Bead bead)
        {
            receivedBeadCount = receivedBeadCount - 1;
            page.SetPcs(receivedBeadCount / cfg.totleBeadCount);
        }

        void OnEnd()
        {
            ForceEnd();
            onEnd?.Invoke();
        }

        public void ForceEnd()
        {
            //--- 区域
            foreach (var area in container.areas)
            {
                // Clearing the callbacks stops later trigger events from changing the count or
                // calling OnEnd a second time.
                area.onBeadAdd = area.onBeadSub = null;
            }

            vacuum.gameObject.SetActive(false);
            input.listener.Listen(false, vacuum);
            pool.areaBillboard.RecycleAll();
            page.OnStageCpl();
        }

        public void Dispose()
        {
            // Needs container, vacuum, input and page to be set, since ForceEnd uses all of them.
            ForceEnd();
            receivedBeadCount = 0;
            if (container)
            {
                foreach (var item in container.areas)
                {
                    item.Dispose();
                }
                // With the container cleared, the next Init fetches a fresh one from the pool.
                container = null;
            }
            vacuum = null;
            stage = null;
            camera = null;
            if (page)
                page.onVC = null;
            cfg = null;
        }

    }
}
