/*
 * Exercises the object pools: GameObjectPool, the component pools that MgrBase.PoolMgr creates, an
 * InfoPool with its own info type, and the plain ObjectPool. Item counts its OnRecycle calls, so
 * the tests can see exactly when the IRecycable hook fires.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BeadSort.Tests
{
    public class PoolTests : GameTest
    {
        public class Item : MonoBehaviour, IRecycable
        {
            public int recycled;
            /// <summary>
            /// Counts how often the pool called the recycle hook on this instance.
            /// </summary>
            public void OnRecycle() { recycled++; }
        }

        class Info : IPoolInfo { }

        class Infos : InfoPool<Info>
        {
            public Infos(GameObject pfb, Transform root) : base(pfb, root) { }
            /// <summary>
            /// Wraps each new copy's transform in an Info, which is what Get returns.
            /// </summary>
            protected override Info CreateInfo(Transform tsf) { return new Info { tsf = tsf }; }
        }

        [Fact]
        public void A_pool_hands_out_copies_of_its_template_and_takes_them_back_once()
        {
            var root = new GameObject("Root").transform;
            var tpl = new GameObject("Tpl");
            tpl.transform.SetParent(root);
            // Creating the pool with two copies hides the template and adds two children, so root
            // holds 1 + 2 = 3.
            var pool = new GameObjectPool(2, tpl, root);
            Assert.False(tpl.activeSelf);
            Assert.Equal(3, root.childCount);
            var got = new[] { pool.Get(), pool.Get(), pool.Get() };
            // The two ready copies run out, so the third Get creates one more child, giving 4.
            Assert.Equal(4, root.childCount);
            Assert.Equal(3, got.Distinct().Count());
            Assert.All(got, go => Assert.True(go.activeSelf));

            var a = got[0];
            a.transform.SetParent(null);
            pool.Recycle(a);
            // Recycling twice must not store a twice: the next Get returns a, and the one after is
            // a new copy d, not one of got.
            pool.Recycle(a);
            Assert.False(a.activeSelf);
            // Recycle puts the copy back under root even after it was moved out.
            Assert.Same(root, a.transform.parent);
            Assert.Same(a, pool.Get());
            var d = pool.Get();
            Assert.DoesNotContain(d, got);

            // 已销毁的不回池
            Object.Destroy(got[1]);
            // The run lets the deferred Destroy take effect before RecycleAll.
            Run(0.04f);
            pool.RecycleAll();
            Assert.False(got[2].activeSelf);
            // RecycleAll returns only the live copies a, got[2] and d, and the next three Gets
            // hand out exactly those.
            Assert.Equal(new[] { a, got[2], d }.ToHashSet(), new[] { pool.Get(), pool.Get(), pool.Get() }.ToHashSet());
            Assert.Empty(errors);
        }

        [Fact]
        public void Recycable_items_reset_on_recycle_only_and_the_manager_recycles_every_pool()
        {
            var mgr = new MgrBase.PoolMgr { root = new GameObject("PoolRoot").transform };
            var tpl = new GameObject("Item").AddComponent<Item>();
            IObjectPool<Item> items = null;
            mgr.Create(ref items, tpl.gameObject, "items");
            // For an IRecycable component, Create builds a ComponentPoolR.
            Assert.IsType<ComponentPoolR<Item>>(items);
            var txtTpl = new GameObject("Txt").AddComponent<Text>();
            Dictionary<string, IObjectPool<Text>> texts = null;
            mgr.Create(ref texts, new Dictionary<string, GameObject> { { "t", txtTpl.gameObject } }, "texts");
            Assert.IsType<ComponentPool<Text>>(texts["t"]);

            // Get never calls OnRecycle; Recycle calls it once.
            var warm = new ComponentPoolR<Item>(2, tpl, mgr.root, "warm");
            var i1 = warm.Get();
            Assert.Equal(0, i1.recycled);
            warm.Recycle(i1);
            Assert.Equal(1, i1.recycled);

            var x = items.Get();
            var y = items.Get();
            var t = texts["t"].Get();
            // Each pool's objects sit under the manager root, in a child named for the pool and
            // then one for the key.
            Assert.Equal("PoolRoot/texts/t", Util.GetFullPath(t.transform.parent.gameObject));
            items.Recycle(x);
            mgr.RecycleAll();
            // x, recycled directly and then by RecycleAll, still counts 1, so an idle item is not
            // recycled again; y counts 1 from RecycleAll.
            Assert.Equal((1, 1), (x.recycled, y.recycled));
            Assert.False(y.gameObject.activeSelf || t.gameObject.activeSelf);
            Assert.Empty(errors);
        }

        [Fact]
        public void Info_and_plain_pools_reuse_what_was_recycled()
        {
            var root = new GameObject("Root").transform;
            var infos = new Infos(new GameObject("Pfb"), root);
            var info = infos.Get();
            Assert.Same(root, info.tsf.parent);
            info.tsf.SetParent(null);
            infos.Recycle(info);
            Assert.False(info.tsf.gameObject.activeSelf);
            Assert.Same(root, info.tsf.parent);
            Assert.Same(info, infos.Get());
            Assert.True(info.tsf.gameObject.activeSelf);

            var plain = new ObjectPool<string>();
            // An empty plain pool returns null from Get rather than creating an object.
            Assert.Null(plain.Get());
            plain.Recycle("a");
            Assert.Equal("a", plain.Get());
            plain.RecycleAll();
            // RecycleAll takes back the handed-out "a", so the next Get returns it again.
            Assert.Equal("a", plain.Get());
        }
    }
}
