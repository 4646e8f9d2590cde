/*
 * Builds the game's saved player data as storage-backed values, each under its own string key with
 * a default that applies when nothing is stored yet. The constructor gives a first-run device a
 * UID from the device identifier and stamps the creation day into timerDict. In debug mode it then
 * overrides the stage, star and trial counters from the debug settings. DeleteAllDatas walks the
 * public fields by reflection and calls a parameterless Reset on every value that has one.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace BeadSort
{
    /// <summary>
    /// 数据管理器，统筹管理游戏存档
    /// </summary>
    public class DataMgr
    {
        public LocalStorageString UID;
        public IObservable<int> curStage;
        public IObservable<int> starCount;
        public IObservable<int> trialCount;
        public IObservable<bool> isSound;
        public IObservable<bool> isVibrate;
        public ILocalStorageDict<bool> unlockSkip;
        public ILocalStorageDict<int> timerDict;
        public IObservable<BmsLaunchJO> bmsLaunchConfig;

        /// <summary>
        /// Backed by the "createDate" entry of timerDict, so it only works after timerDict is
        /// assigned in the constructor. It reads -1, the dictionary default, until a day is stored.
        /// </summary>
        public int createDate
        {
            get => timerDict["createDate"];
            private set => timerDict["createDate"] = value;
        }

        #region 自动方法

        public DataMgr()
        {
            UID = new LocalStorageString("UID", "-");
            // "-" is the stored default, so this branch runs only when no UID was saved before.
            // Later runs keep the first identifier.
            if (UID.Value == "-")
            {
                UID.Value = SystemInfo.deviceUniqueIdentifier;
            }
            curStage = new ObservableLSInt("curStage", 0);
            starCount = new ObservableLSInt("starCount", 0);
            trialCount = new ObservableLSInt("trailCount", 0);
            isSound = new ObservableLSBool("isSound", true);
            isVibrate = new ObservableLSBool("isVibrate", true);
            bmsLaunchConfig = new Observable<BmsLaunchJO>("bmsLaunchConfig", new BmsLaunchJO());
            unlockSkip = new LocalStorageDictBool("unlockSkip", false);
            // The -1 default is what the createDate check below uses to detect a first launch.
            timerDict = new LocalStorageDictInt("timerDict", -1);

            // Only the first launch writes the day; later launches keep the original value.
            if (createDate == -1)
            {
                createDate = Timestamp.Day;
            }

            #region DEBUG
            if (GlobalConfig.Debug.debugMode)
            {
                // A debug value of -1 means "leave the saved value alone". Any other value
                // overwrites the stored counter on every launch while debug mode is on.
                if (GlobalConfig.Debug.stotage.lv != -1)
                {
                    curStage.Value = GlobalConfig.Debug.stotage.lv;
                }
                if (GlobalConfig.Debug.stotage.star != -1)
                {
                    starCount.Value = GlobalConfig.Debug.stotage.star;
                }
                if (GlobalConfig.Debug.stotage.trial != -1)
                {
                    trialCount.Value = GlobalConfig.Debug.stotage.trial;
                }
            }
            #endregion
        }
        /// <summary>
        /// Builds a 62-character alphabet (10 digits, then ASCII 65–90 uppercase, then 97–122
        /// lowercase) and draws 16 characters from it. Random.Range with int arguments excludes the
        /// upper bound, so indices fall in 0..61.
        /// </summary>
        private string InitRandomUID()
        {
            string str = "";
            string result = "";
            for (int i = 0; i < 10; i++)
            {
                str = str + i;
            }
            for (int i = 65; i < 91; i++)
            {
                str = str + Convert.ToChar(i);
            }
            for (int i = 97; i < 123; i++)
            {
                str = str + Convert.ToChar(i);
            }
            for (int i = 0; i < 16; i++)
            {
                result = result + str[UnityEngine.Random.Range(0, str.Length)];
            }
            return result;
        }

        #endregion

        #region DEBUG方法
        /// <summary>
        /// 删除DataMgr中所有具备清空方法的键值
        /// </summary>
        public void DeleteAllDatas()
        {
            // GetFields() with no flags returns only public fields, so private state is never
            // reset. createDate is a property, but it is cleared through the timerDict field that
            // stores it.
            var arr = typeof(DataMgr).GetFields();
            var objs = new object[] { };
            foreach (var field in arr)
            {
                var data = field.GetValue(this);
                if (data != null)
                {
                    var delMethod = data.GetType().GetMethod("Reset");
                    if (delMethod != null)
                    {
                        // Only a Reset with no parameters is invoked, because the call passes an
                        // empty argument array.
                        if (delMethod.GetParameters().Length == 0)
                            delMethod.Invoke(data, objs);
                    }
                }
            }
        }

        public void LogAllDatas()
        {
            var arr = typeof(DataMgr).GetFields();
            var objs = new object[] { };
            foreach (var field in arr)
            {
                var data = field.GetValue(this);
                if (data != null)
                {
                    var valueProp = data.GetType().GetProperty("Value");
                    if (valueProp == null) continue;
                }
            }
        }
        #endregion
    }
}
