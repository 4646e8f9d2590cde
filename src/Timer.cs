/*
 * Keeps all timers in the list of one Ticker component. Add stamps each timer with its creation
 * frame. Ticker.Update adds Time.deltaTime to every live timer, fires one-shots once they reach
 * their delay, and fires intervals as often as their elapsed time allows. Dead timers are dropped
 * at the end of the pass, and clearing only marks a timer dead, so a timer cleared from another
 * callback is skipped for the rest of that pass. Stopwatch is a separate helper that times
 * labelled steps.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// Frame-driven timers. A callback never runs inside the call that sets it, at the earliest on the
// next frame. Ids start at 1 and are never -1, so callers may use -1 (or 0) as "none".
public static class Timer
{
    static int lastId;

    public static int SetTimeOut(Action cb, float seconds = 0)
    {
        return Add(cb, seconds, false);
    }

    public static int SetInterval(Action cb, float seconds)
    {
        return Add(cb, seconds, true);
    }

    public static void ClearTimeOut(int id)
    {
        ClearTimer(id);
    }

    public static void ClearInterval(int id)
    {
        ClearTimer(id);
    }

    public static void ClearTimer(int id)
    {
        // 没有宿主就没有计时器，不为清除而创建
        if (!Ticker.HasInstance) return;
        Ticker.Instance.Remove(id);
    }

    static int Add(Action cb, float seconds, bool loop)
    {
        // Past int.MaxValue the increment wraps to a negative number and ids restart at 1, so ids
        // can repeat after that.
        if (++lastId <= 0) lastId = 1;
        // frame holds the creation frame. Update skips the item until a later frame, so deltaTime
        // is added to a new timer only from the next frame on.
        var item = new Item
        {
            id = lastId,
            cb = cb,
            delay = Math.Max(0f, seconds),
            loop = loop,
            frame = Time.frameCount,
        };
        Ticker.Instance.items.Add(item);
        return item.id;
    }

    class Item
    {
        public int id;
        public Action cb;
        public float delay;
        public float elapsed;
        public bool loop;
        public int frame;
        public bool dead;
    }

    // Host on the DDOL object; the timers live in it, so they go away with it.
    class Ticker : SingletonMono<Ticker>
    {
        const float EPS = 1e-5f;

        public readonly List<Item> items = new List<Item>();

        /// <summary>
        /// Only marks the item dead. Removal happens at the end of Update, so the list never
        /// changes while Update is iterating it.
        /// </summary>
        public void Remove(int id)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].id == id)
                {
                    items[i].dead = true;
                    return;
                }
            }
        }

        void Update()
        {
            int frame = Time.frameCount;
            float dt = Time.deltaTime;
            // 回调中新加的计时器都在本帧创建，会被跳过
            for (int i = 0; i < items.Count; i++)
            {
                var t = items[i];
                if (t.dead || t.frame >= frame) continue;
                t.elapsed += dt;
                if (!t.loop)
                {
                    // EPS absorbs float error. A 0.1 s delay at dt 1/30 sums to about 0.0999999
                    // after three frames and still fires on the third.
                    if (t.elapsed + EPS < t.delay) continue;
                    // Marked dead before its callback runs, so a one-shot can fire only once even
                    // if the callback throws or sets new timers.
                    t.dead = true;
                    Fire(t);
                    continue;
                }
                // Catches up when the interval is shorter than a frame. With 0.02 s and dt of
                // about 0.0333, the first frame fires once and leaves 0.0133; the next frame
                // reaches 0.0467, fires twice and leaves 0.0067. !t.dead stops the loop as soon as
                // a callback clears the interval.
                while (!t.dead && t.elapsed + EPS >= t.delay)
                {
                    t.elapsed -= t.delay;
                    Fire(t);
                    // 间隔为 0 时每帧一次
                    if (t.delay <= 0)
                    {
                        t.elapsed = 0;
                        break;
                    }
                }
            }
            // Dead items are pruned only after the whole pass.
            items.RemoveAll(t => t.dead);
        }

        void Fire(Item t)
        {
            try
            {
                t.cb?.Invoke();
            }
            catch (Exception e)
            {
                Console.Error(e);
            }
        }

        void OnDestroy()
        {
            items.Clear();
        }
    }

    // Records the time between steps and logs them all on Stop.
    public class Stopwatch
    {
        string name;
        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
        long last;
        List<KeyValuePair<string, long>> records = new List<KeyValuePair<string, long>>();

        public Stopwatch(string name)
        {
            this.name = name;
            sw.Start();
        }

        public void Record(string label)
        {
            long now = sw.ElapsedMilliseconds;
            // Each record is the time since the previous Record, or since construction for the
            // first one. The total logged by Stop also counts time after the last record.
            records.Add(new KeyValuePair<string, long>(label, now - last));
            last = now;
        }

        public void Stop(bool log)
        {
            sw.Stop();
            if (!log) return;
            var sb = new StringBuilder();
            sb.Append("[Stopwatch][").Append(name).Append("] total ").Append(sw.ElapsedMilliseconds).Append("ms");
            foreach (var r in records)
            {
                sb.Append(" | ").Append(r.Key).Append(' ').Append(r.Value).Append("ms");
            }
            Debug.Log(sb.ToString());
        }
    }
}
