/*
 * Builds component pools under a shared parent transform and records each one so a single
 * RecycleAll call reaches them all. The root field is read when Create runs, so set it first;
 * pools made earlier keep the parent they got.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MgrBase
{
    // Creates component pools under root and keeps them so RecycleAll empties every one. Pools of
    // IRecycable components are ComponentPoolR, so the item's OnRecycle runs when it comes back.
    public class PoolMgr
    {
        public Transform root;

        protected List<IRecycleAll> pools = new List<IRecycleAll>();

        // 单个池：根节点 root/name
        public void Create<T>(ref IObjectPool<T> pool, GameObject pfb, string name) where T : Component
        {
            pool = NewPool<T>(pfb, root, name);
            pools.Add(pool);
        }

        // 一组池：根节点 root/name/key
        public void Create<T>(ref Dictionary<string, IObjectPool<T>> dict, Dictionary<string, GameObject> pfbs, string name) where T : Component
        {
            // A passed-in dictionary is reused: a key already present is overwritten with the new
            // pool, but the old pool stays in the pools list and is still recycled by RecycleAll.
            if (dict == null) dict = new Dictionary<string, IObjectPool<T>>();
            var group = new GameObject(name).transform;
            group.SetParent(root, false);
            foreach (var kv in pfbs)
            {
                var pool = NewPool<T>(kv.Value, group, kv.Key);
                dict[kv.Key] = pool;
                pools.Add(pool);
            }
        }

        /// <summary>
        /// Recycles pools in the order they were created.
        /// </summary>
        public void RecycleAll()
        {
            for (int i = 0; i < pools.Count; i++)
            {
                pools[i].RecycleAll();
            }
        }

        IObjectPool<T> NewPool<T>(GameObject pfb, Transform parent, string name) where T : Component
        {
            if (typeof(IRecycable).IsAssignableFrom(typeof(T)))
            {
                // ComponentPoolR 需要 T : IRecycable，这里只能按类型构造
                var type = typeof(ComponentPoolR<>).MakeGenericType(typeof(T));
                // Looks up the constructor with exactly the (GameObject, Transform, string)
                // parameters that ComponentPool is given below.
                var ctor = type.GetConstructor(new[] { typeof(GameObject), typeof(Transform), typeof(string) });
                return (IObjectPool<T>)ctor.Invoke(new object[] { pfb, parent, name });
            }
            return new ComponentPool<T>(pfb, parent, name);
        }
    }
}
