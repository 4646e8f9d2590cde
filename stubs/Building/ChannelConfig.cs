// Stand-in for the companion "building" game's ChannelConfig (compiled into the game assembly, where FkbzCtrler looks it up).
using System;
using UnityEngine;

namespace Assets.Scripts.Building
{
    public static class ChannelConfig
    {
        // Companion level handed over by FkbzCtrler before it loads BuildingMain; -1 until one is.
        public static int ToBuilding = -1;
        public static Action<int> OnBuildingFinish;
        public static Action<int> OnFkbzLeft;

        static ChannelConfig()
        {
            EngineHost.OnReset += () =>
            {
                ToBuilding = -1;
                OnBuildingFinish = null;
                OnFkbzLeft = null;
            };
        }

        // What the companion does when its level is won, and when the player leaves it.
        public static void FinishLevel() => OnBuildingFinish?.Invoke(ToBuilding);

        public static void Leave() => OnFkbzLeft?.Invoke(ToBuilding);

        // A whole companion visit: finish the level, then leave.
        public static void Play()
        {
            FinishLevel();
            Leave();
        }
    }
}
