/*
 * Exposes configuration through static properties, each filled from an instance field of the same
 * name with a lower-case first letter. The static constructor copies a default instance, so the
 * properties are usable before any setup. Set then copies the calling instance once, and later
 * calls return without effect. The nested classes carry the individual values, with Header and
 * Range attributes shaping how Unity shows them in the inspector.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace BeadSort
{
    [Serializable]
    public class GlobalConfig
    {
        /// <summary>
        /// Shared by the static constructor and Set; once Set has run, further Set calls do
        /// nothing.
        /// </summary>
        private static bool init = false;
        static GlobalConfig()
        {
            if (!init)
            {
                // Runs before any static member is first used, so Debug, Game, Stage and Physics
                // start from field defaults rather than null.
                new GlobalConfig().WriteStaticConfig(); 
            }
        }


        public void Set()
        {
            if (init)
            {
                return;
            }
            init = true;
            Set_OnceOnly();
        }

        private void WriteStaticConfig()
        {
            var _type = typeof(GlobalConfig);
            // Matches each public static property to an instance field by lowering the first
            // letter, so Physics becomes physics. Properties with no matching field keep their
            // value, and the private setters are reached through reflection.
            var _propertys = _type.GetProperties(BindingFlags.Static | BindingFlags.Public);
            foreach (var _property in _propertys)
            {
                var _name = _property.Name;
                var _sFieldName = char.ToLower(_name[0]) + _name.Substring(1, _name.Length - 1);
                var _field = _type.GetField(_sFieldName);
                if (_field != null)
                {
                    // The first argument is ignored for a static property; the value assigned is
                    // the very object held by this instance's field.
                    _property.SetValue(_type, _field.GetValue(this));
                }
            }
        }
        private void Set_OnceOnly()
        {
            WriteStaticConfig();

            Debug = new DebugConfig();

        }

        #region 静态属性
        public static DebugConfig Debug {
            get;
            private set;
        }

        public static GameConfig Game
        {
            get;
            private set;
        }

        public static StageConfig Stage
        {
            get;
            private set;
        }

        public static PhysicsConfig Physics
        {
            get;
            private set;
        }
        #endregion

        /******************************************实例属性*********************************/


        //在此处添加要进行配置的对象
        [Header("[[-调试相关配置-]]")]
        public DebugConfig debug = new DebugConfig();

        [Header("[[-项目相关配置-]]")]
        public GameConfig game = new GameConfig();

        [Header("[[-关卡相关配置-]]")]
        public StageConfig stage = new StageConfig();

        [Header("[[-物理相关配置-]]")]
        public PhysicsConfig physics = new PhysicsConfig();



        /// <summary>
        /// Each nested config class is Serializable, so Unity can store and edit it as part of a
        /// GlobalConfig field.
        /// </summary>
        [Serializable]
        public class DebugConfig
        {
            [Header("[[调试模式总开关]]")]
            public bool debugMode = false;

            [Header("[开关] 特殊关卡")]
            public bool isSp = false;

            [Header("[开关] 试用皮肤")]
            public bool isTrial = false;

            [Header("[开关] 不进入搬砖玩法(有的话)")]
            public bool ignoreFkbz = false;

            [Header("[[存档]]")]
            public Stotage stotage = new Stotage();

            public DebugConfig()
            {
            }
        }
        [Serializable]
        public class Stotage
        {
            /// <summary>
            /// Range only constrains editing in the inspector, not values assigned in code.
            /// </summary>
            [Header(" 关卡 (负数:不修改)")]
            [Range(-1, 100)]
            public int lv = -1;


            [Header(" 星星 (负数:不修改)")]
            [Range(-1, 4)]
            public int star = -1;

            [Header(" 试用 (负数:不修改)")]
            [Range(-1, 9)]
            public int trial = -1;
        }

        [Serializable]
        public class GameConfig
        {
            [Header("[帧率] 锁定帧数 (负数:不锁定)")]
            [Range(-1, 120)]
            public int lockFrame = 30;

            [Header("[常数] 试用次数")]
            [Range(-1, 10)]
            public int maxTrial = 5;
        }
        [Serializable]
        public class StageConfig
        {

            [Header("[开关] 使用圆形生成")]
            public bool useSpawnCircle = true;

            [Header("[尺寸] 小珠圆形生成半径")]
            [Range(0, 5)]
            public float beadCircleSpawnR = 1f;

            [Header("[数量] 小珠圆形生成最大层数")]
            [Range(0, 30)]
            public int beadCircleSpawnPreLine = 10;


            [Header("[间隔] 小珠生成间隔")]
            [Range(0, 1)]
            public float beadSpawnInterval = 0.02f;


            [Header("[时长] 小珠掉落时间")]
            [Range(0,5)]
            public float beadSpawnDropTime = 0.2f;
        }
        [Serializable]
        public class PhysicsConfig
        {
            [Header("[数值] 小珠质量(轻)")]
            [Range(0, 1000)]
            public float beadMassLight = 50;

            [Header("[数值] 小珠质量(重)")]
            [Range(0, 1000)]
            public float beadMassHeavy = 1000;

            [Header("[速率] 小珠掉落后水平移动速度")]
            [Range(0, 100)]
            public float beadDropEndSpeed = 1;

            [Header("[速率] 小珠被吸起时的运动速度")]
            [Range(0, 10)]
            public float beadDrawSpeedScale = 0.5f;
        }
    }
}
