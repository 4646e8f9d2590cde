/*
 * Tests the PlayerPrefs-backed storage wrappers and the observable values, lists, arrays,
 * blackboard and event center. Values are written through typed wrappers, then Restart rebuilds
 * the host, and fresh wrappers with the same keys must read the saved data back. Raw PlayerPrefs
 * keys are checked directly to pin the storage layout. Notifications are logged as "new<old"
 * strings so that their order and arguments can be compared in one assert. ChangeWhileCalled runs
 * the same subscribe-during-dispatch scenario against six notifier types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeadSortExample;
using UnityEngine;
using Xunit;

namespace BeadSort.Tests
{
    public class StorageTests : GameTest
    {
        /// <summary>
        /// Used to check that an enum is saved by its name.
        /// </summary>
        enum Mode { Off, Low, High }

        /// <summary>
        /// Rebuilds the host while keeping PlayerPrefs, as the reads after each call show.
        /// </summary>
        static void Restart() { Host.Setup(null, true); }

        [Fact]
        public void Values_are_saved_under_typed_keys_seeded_with_their_defaults()
        {
            // Creating a wrapper writes its default at once: "v_I" already holds 3 before any
            // assignment. The type suffix in the key keeps the five wrappers named "v" apart.
            var i = new LocalStorageInt("v", 3);
            new LocalStorageBool("v", true).Value = false;
            new LocalStorageFloat("v", 1.5f).Value = 2.5f;
            new LocalStorageString("v", "a").Value = "b";
            new LocalStorageEnum<Mode>("v", Mode.Low).Value = Mode.High;
            Assert.Equal(3, PlayerPrefs.GetInt("v_I"));
            i.Value = 4;
            Restart();
            Assert.Equal(4, new LocalStorageInt("v", 3).Value);
            Assert.False(new LocalStorageBool("v", true).Value);
            Assert.Equal(2.5f, new LocalStorageFloat("v", 1.5f).Value);
            Assert.Equal("b", new LocalStorageString("v", "a").Value);
            // An enum is stored as its name string under the "_E" suffix.
            Assert.Equal("High", PlayerPrefs.GetString("v_E"));
            Assert.Equal(Mode.High, new LocalStorageEnum<Mode>("v", Mode.Low).Value);

            // Reload 读回存档；Reset 回到默认；Clear 只删存档键
            PlayerPrefs.SetInt("v_I", 9);
            // The wrapper keeps its own copy, so the outside write to 9 is seen only after Reload.
            Assert.Equal(4, i.Value);
            i.Reload();
            Assert.Equal(9, i.Value);
            // Reset writes the default back to storage, and Clear deletes the key while the
            // in-memory value stays the default.
            i.Reset();
            Assert.Equal(3, PlayerPrefs.GetInt("v_I"));
            i.Clear();
            Assert.False(PlayerPrefs.HasKey("v_I"));
            Assert.Equal(3, i.Value);
        }

        [Fact]
        public void Dict_array_and_list_keep_each_element_under_its_own_key()
        {
            // Reading the missing key "x" returns the default, and it also adds the key: ToArray
            // then lists -1 for "x" and 5 for "y".
            var d = new LocalStorageDictInt("d", -1);
            Assert.Equal(-1, d["x"]);
            d["y"] = 5;
            Assert.Equal(new[] { -1, 5 }, d.ToArray());
            // The non-generic enumerator gives the same values, boxed.
            Assert.Equal(new object[] { -1, 5 }, ((System.Collections.IEnumerable)d).Cast<object>());
            new LocalStorageArrayString("a", 2, "z")[1] = "q";
            var l = new LocalStorageListInt("l");
            l.Add(1);
            l.Add(2);
            l[1] = 7;
            Restart();
            Assert.Equal(5, new LocalStorageDictInt("d", -1)["y"]);
            var a = new LocalStorageArrayString("a", 2, "z");
            Assert.Equal(new[] { "z", "q" }, new[] { a[0], a[1] });
            // An element key is made of the name, "_A_", the index and the type suffix.
            Assert.Equal("q", PlayerPrefs.GetString("a_A_1_S"));
            l = new LocalStorageListInt("l");
            Assert.Equal(new[] { 1, 7 }, new[] { l[0], l[1] });

            // Pop 把空出的位置恢复默认，之后在同一位置 Add 得到新值
            Assert.Equal(7, l.Pop());
            // The list count has its own key. Pop lowers it from 2 to 1 and resets slot 1 to the
            // int default 0.
            Assert.Equal(1, PlayerPrefs.GetInt("l_L_Count_I"));
            Assert.Equal(0, PlayerPrefs.GetInt("l_L_1_I"));
            // Add 3 goes into the freed slot 1 and Add 4 into slot 2. Popping 4 leaves 1 and 3,
            // which survive the restart.
            l.Add(3);
            l.Add(4);
            Assert.Equal(4, l.Pop());
            Restart();
            l = new LocalStorageListInt("l");
            Assert.Equal(new[] { 1, 3 }, new[] { l[0], l[1] });
            // After Reset the list is empty, so Add(8) goes to index 0.
            l.Reset();
            l.Add(8);
            Assert.Equal(1, l.Count);
            Assert.Equal(8, new LocalStorageListInt("l")[0]);
        }

        [Fact]
        public void Observables_tell_new_and_old_values_and_keep_them_saved()
        {
            var log = new List<string>();
            var n = new ObservableLSInt("n", 3);
            Action<int, int> h = (nv, ov) => log.Add(nv + "<" + ov);
            // OnAndInit calls h at once with the current value as both new and old ("3<3").
            // Registering the same handler again with On does not double the calls, and setting
            // the unchanged value 3 logs nothing.
            n.OnAndInit(h);
            n.On(h);
            n.Value = 3;
            n.Value = 5;
            Assert.Equal(5, PlayerPrefs.GetInt("n_I"));
            PlayerPrefs.SetInt("n_I", 8);
            // Reload logs the change from the cached 5 to the stored 8.
            n.Reload();
            // Listen(false, h) unsubscribes, so 9 is not logged but is still saved, as the read
            // after the restart shows.
            n.Listen(false, h);
            n.Value = 9;
            Assert.Equal(new[] { "3<3", "5<3", "8<5" }, log);
            Restart();
            Assert.Equal(9, new ObservableLSInt("n", 3).Value);

            log.Clear();
            var list = new ObservableList<string>();
            // List events pass (index, new, old); a slot with no value prints empty, so Add logs
            // "0:a<" and Pop logs "1:<b".
            list.On((i, nv, ov) => log.Add($"{i}:{nv}<{ov}"));
            list.Add("a");
            list.Add("b");
            list[0] = "c";
            Assert.Equal("b", list.Pop());
            // QuiteSet changes the element without any event.
            list.QuiteSet(0, "d");
            Assert.Equal(new[] { "0:a<", "1:b<", "0:c<a", "1:<b" }, log);

            log.Clear();
            // Constructor arguments are size, key and default. Writing arr[1] logs "1:6<4";
            // QuiteSet saves 2 silently. After the restart, OnAndInit reports each element with
            // its value as both new and old.
            var arr = new ObservableLSArrayInt(2, "arr", 4);
            arr.On((i, nv, ov) => log.Add($"{i}:{nv}<{ov}"));
            arr[1] = 6;
            arr.QuiteSet(0, 2);
            Restart();
            new ObservableLSArrayInt(2, "arr", 4).OnAndInit((i, nv, ov) => log.Add($"{i}:{nv}<{ov}"));
            Assert.Equal(new[] { "1:6<4", "0:2<2", "1:6<6" }, log);
        }

        [Fact]
        public void Blackboard_caches_publish_only_changes_and_the_saved_one_reloads()
        {
            var bb = new BlackBoard();
            var log = new List<string>();
            // On the missing key, OnAndInit is called with empty values ("<"). Creating the stored
            // int then publishes 10 with no old value.
            bb.OnAndInit("gold", (nv, ov) => log.Add(nv + "<" + ov));
            var gold = new LocalStorageBBInt(bb, "gold", 10);
            // Writing the same value publishes nothing; the change to 12 publishes "12<10".
            gold.Value = 10;
            gold.Value = 12;
            var name = new BBCache<string>(bb, "name", "x");
            name.On((nv, ov) => log.Add(nv + "<" + ov));
            // "x" equals the cache default, so no event fires until "y".
            name.Value = "x";
            name.Value = "y";
            Assert.Equal(12, PlayerPrefs.GetInt("gold_I"));
            PlayerPrefs.SetInt("gold_I", 20);
            gold.Reload();
            Assert.Equal(new[] { "<", "10<", "12<10", "y<x", "20<12" }, log);

            Restart();
            // A fresh blackboard gets the saved 20 as soon as the stored int is created, so
            // OnAndInit reads it at once.
            var bb2 = new BlackBoard();
            Assert.Equal(20, new LocalStorageBBInt(bb2, "gold", 10).Value);
            bb2.OnAndInit("gold", (nv, ov) => log.Add("bb2 " + nv));
            Assert.Equal("bb2 20", log.Last());
        }

        [Fact]
        public void Handlers_that_subscribe_or_unsubscribe_while_called_each_run_once_per_change()
        {
            var ob = new Observable<int>("ob", 0);
            ChangeWhileCalled<Action<int, int>>(cb => (a, b) => cb(), h => ob.On(h), h => ob.Off(h), v => ob.Value = v);
            var obe = new ObservableE<int>(0);
            ChangeWhileCalled<Action<int, int>>(cb => (a, b) => cb(), h => obe.On(h), h => obe.Off(h), v => obe.Value = v);
            var list = new ObservableList<int>();
            ChangeWhileCalled<Action<int, int, int>>(cb => (i, a, b) => cb(), h => list.On(h), h => list.Off(h), v => list.Add(v));
            var arr = new ObservableArray<int>(1);
            ChangeWhileCalled<Action<int, int, int>>(cb => (i, a, b) => cb(), h => arr.On(h), h => arr.Off(h), v => arr[0] = v);
            var ec = new EventCenter<int>();
            // Subscribing uses the enum and unsubscribing uses the string "OnDateChange"; the
            // expected counts hold only if both reach the same event.
            ChangeWhileCalled<Action<int>>(cb => a => cb(), h => ec.On(GameEvent.OnDateChange, h), h => ec.Off("OnDateChange", h), v => ec.Emit(GameEvent.OnDateChange, v));
            var bb = new BlackBoard();
            ChangeWhileCalled<Action<object, object>>(cb => (a, b) => cb(), h => bb.On("k", h), h => bb.Off("k", h), v => bb.Set("k", v));
        }

        // a 第一次变化时订阅 c、第二次时退订自己；b 每次都抛错（记录错误，不挡后面的处理器）
        void ChangeWhileCalled<H>(Func<Action, H> wrap, Action<H> on, Action<H> off, Action<int> change) where H : Delegate
        {
            // errs is a snapshot, so only the errors raised in this run are counted.
            int a = 0, b = 0, c = 0, round = 0, errs = errors.Count;
            H hc = wrap(() => c++);
            H ha = null;
            // ha is declared as null first so that its own lambda can unsubscribe it.
            ha = wrap(() => { a++; if (round == 1) on(hc); else off(ha); });
            H hb = wrap(() => { b++; throw new InvalidOperationException("hb"); });
            on(ha);
            on(hb);
            // hb is registered twice, yet b is expected to reach 3 over three rounds, i.e. one
            // call per change.
            on(hb);
            for (round = 1; round <= 3; round++) change(round);
            // Round 1: a runs and subscribes c. Round 2: a runs and unsubscribes itself. Round 3
            // skips a, so a is 2.
            Assert.Equal((2, 3), (a, b));
            // c is 2 or 3 because a handler added during round 1 may or may not run in that same
            // round.
            Assert.InRange(c, 2, 3);
            Assert.Equal(6, errors.Count - errs);
        }
    }
}
