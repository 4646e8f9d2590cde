/*
 * Decides whether a level in another scene is offered, and hands control to it through reflection
 * only. The constructor sets state from two saved values, isPlaying and lvIndex, and from whether
 * Protocol found its target type. Jump saves isPlaying and passes the level index. It then
 * registers OnFinish and OnReturn on static delegate fields and loads the BuildingMain scene.
 * OnFinish advances the saved index and may end the feature, while OnReturn unregisters both
 * callbacks and gives control back to GameMgr.
 */
using System;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace BeadSort
{
    /// <summary>
    /// 搬砖玩法跳转控制
    /// </summary>
    public class FkbzCtrler
    {
        /// <summary>
        /// State stays at NoProject, its zero default, whenever the constructor returns early.
        /// </summary>
        public enum State
        {
            NoProject = 0,
            Normal,
            Playing,
            End,
        }

        /// <summary>
        /// 当前状态
        /// </summary>
        public State state;
        private Protocol protocol = new Protocol();
        public ILocalStorage<int> lvIndex = new LocalStorageInt("FkbzCtrler.lvIndex", 0);
        public ILocalStorage<bool> isPlaying = new LocalStorageBool("FkbzCtrler.isPlaying", false);

        /// <summary>
        /// True only in Normal and Playing; NoProject and End both hide the UI.
        /// </summary>
        public bool needUI
        {
            get
            {
                return state != State.NoProject && state != State.End;
            }
        }

        /// <summary>
        /// Checks run in order: a missing target type or the debug skip flag leave NoProject, then
        /// a saved isPlaying of true wins over the index, and only after that is the index tested.
        /// Example: isPlaying false and lvIndex 2 give End.
        /// </summary>
        public FkbzCtrler()
        {
            if (!protocol.hasProject)
            {
                return;
            }
            if (GlobalConfig.Debug.ignoreFkbz)
            {
                return;
            }
            if (isPlaying.Value)
            {
                state = State.Playing;
                return;
            }
            if (lvIndex.Value > 1)  //0,1是我们的关卡，2是广告的demo,拿到就消失
            {
                state = State.End;
                return;
            }
            state = State.Normal;

        }


        public void Jump()
        {
            // Saved before the scene load, so a restart during the level comes back as Playing.
            isPlaying.Value = true;
            // Callbacks are added on each jump and removed in OnReturn when control comes back.
            protocol.SetBuildIndex(lvIndex.Value);   //0/1
            protocol.SetFinishCallBack(true, OnFinish);
            protocol.SetLeaveCallBack(true, OnReturn);
            SceneManager.LoadScene("BuildingMain");
        }
        void OnFinish(int id)
        {
            // Example: from 1 the index becomes 2, which is above 1, so state moves to End and
            // needUI turns false.
            lvIndex.Value++;
            isPlaying.Value = false;
            if (lvIndex.Value > 1)
            {
                state = State.End;
            }
        } 
        void OnReturn(int id)
        {
            // Removing a handler that is not in the delegate leaves the delegate unchanged.
            protocol.SetFinishCallBack(false, OnFinish);
            protocol.SetLeaveCallBack(false, OnReturn);
            GameMgr.Instance.BackFrom_Fkbz();
        } 

        /// <summary>
        /// Wraps reflection access to public static fields of a class looked up by name; the three
        /// setters do nothing when that class or field is absent.
        /// </summary>
        public class Protocol
        {
            public bool hasProject;
            /// <summary>
            /// 全局程序集
            /// </summary>
            private Assembly globalAsmb;
            /// <summary>
            /// 跳转场景的方法所在的类
            /// </summary>
            private Type ChannelConfig;
            /// <summary>
            /// 跳转场景的方法
            /// </summary>
            private FieldInfo ToBuilding;
            /// <summary>
            /// 回调方法
            /// </summary>
            private FieldInfo OnBuildingFinish;
            /// <summary>
            /// 离开回调方法
            /// </summary>
            private FieldInfo OnFkbzLeft;


            public Protocol()
            {
                InitForRef();
                InitForFake();
            }
            /// <summary>
            /// 是否启用 结束回调
            /// </summary>
            /// <param name="isOn"></param>
            /// <param name="cb"></param>
            public void SetFinishCallBack(bool isOn, Action<int> cb)
            {
                try
                {
                    // Reads the current static delegate, combines or removes cb, and writes the
                    // result back; a null FieldInfo skips both steps, and any reflection exception
                    // is swallowed.
                    var _old = OnBuildingFinish?.GetValue(null) as Action<int>;
                    if (isOn)
                    {
                        _old += cb;
                    }
                    else
                    {
                        _old -= cb;
                    }
                    OnBuildingFinish?.SetValue(null, _old);
                }
                catch
                {

                }
            }
            public void SetLeaveCallBack(bool isOn, Action<int> cb)
            {
                try
                {
                    var _old = OnFkbzLeft?.GetValue(null) as Action<int>;
                    if (isOn)
                    {
                        _old += cb;
                    }
                    else
                    {
                        _old -= cb;
                    }
                    OnFkbzLeft?.SetValue(null, _old);
                }
                catch
                {

                }
            }
            /// <summary>
            /// 设置搬砖关 index
            /// </summary>
            /// <param name="index"></param>
            public void SetBuildIndex(int index)
            {
                try
                {
                    ToBuilding?.SetValue(null, index);
                }
                catch
                {
                }
            }
             


            private void InitForRef()
            {
                // Searches only the assembly this class is compiled into; GetType returns null
                // when the full name is not there, which sets hasProject false.
                globalAsmb = Assembly.GetAssembly(typeof(Protocol));//获取全局程序集
                ChannelConfig = globalAsmb?.GetType("Assets.Scripts.Building.ChannelConfig");//获取运行程序集里面的一个类
                hasProject = ChannelConfig != null;
                if (!hasProject)
                {
                    return;
                }
                // GetField with default flags finds only public fields, and a missing one yields
                // null, which the setters above check for.
                ToBuilding = ChannelConfig?.GetField("ToBuilding");
                OnBuildingFinish = ChannelConfig?.GetField("OnBuildingFinish");
                OnFkbzLeft = ChannelConfig?.GetField("OnFkbzLeft");
            }
            private void InitForFake()
            {
  
            }

        }

    }
}
