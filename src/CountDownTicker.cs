/*
 * Counts down whole seconds as minutes and seconds, firing onTick once at start and then on each
 * interval, and finally onTimeOut.
 */
using UnityEngine;
using System;

public class CountDownTicker
{
    public Action onTick, onTimeOut;
    public int s, m;
    private int timer = -1;
    private SingleTimer st = new SingleTimer();

    public void Run(int second)
    {
        Dispose();
        // Example: 125 seconds gives m = 2, s = 5.
        s = second % 60;
        m = second / 60;
        timer = Timer.SetInterval(this.OnTick, 1);
        onTick?.Invoke();
    }

    public void Dispose()
    {
        if (timer == -1) return;
        Timer.ClearInterval(timer);
        timer = -1;
    }

    public string GetTimeTxt(string separator = ":")
    {
        return m + separator + (s < 10 ? "0" : "") + s;
    }

    private void OnTick()
    {
        s--;
        if (s < 0)
        {
            // At 0:00 the next tick stops the timer and fires onTimeOut instead of onTick.
            if (m <= 0) { Dispose(); onTimeOut?.Invoke(); return; }
            m--; s = 59;
        }
        onTick?.Invoke();
    }
}
