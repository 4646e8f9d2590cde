/*
 * When the scene starts, this keeps the object across scene loads, applies the serialized
 * GlobalConfig, and only then touches GameMgr.Instance so that the singleton is created with the
 * config already set.
 */
using UnityEngine;

namespace BeadSort
{
    public class StartUp : MonoBehaviour
    {
        [SerializeField]
        public GlobalConfig config;

        private void Start()
        {
            DontDestroyOnLoad(this);
            config.Set();
            // 创建 GameMgr 实例
            GameMgr.Instance.ToString();
        }
    }
}
