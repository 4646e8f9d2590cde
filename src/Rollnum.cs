/*
 * Counts the number shown in a Text from one value to another in fixed steps on a repeating timer,
 * then calls onEnd. timer holds the running interval id, with -1 meaning none. A new Roll while
 * one is running continues from the current value.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Rollnum
{
    private Text txt;
    private Action onEnd;

    int value = 0;
    int target = 0;
    int increments;
    int timer = -1;

    public Rollnum(Text txt, Action onEnd = null)
    {
        this.txt = txt;
        this.onEnd = onEnd;
    }

    /// <summary>
    /// An inactive text stops any running roll and jumps straight to the final value; onEnd is not called.
    /// </summary>
    public void Roll(int from, int to, float duration = 1, float interval = 24.0f / 1000.0f)
    {
        if (!txt.gameObject.activeInHierarchy)
        {
            Stop();
            txt.text = "" + to;
            return;
        }

        if (timer != -1)
        {
            from = this.value;
            Timer.ClearInterval(timer);
        }
        this.value = from;
        this.target = to;
        txt.text = "" + from;
        // The step per tick is the range scaled by interval/duration and truncated: 0 to 100 with
        // the defaults gives 2 per tick. A range of 10 gives 0, which becomes 1 or -1.
        this.increments = (int)(((float)(to - from) * interval) / duration);
        if (increments == 0)
        {
            increments = value < target ? 1 : -1;
        }
        if (value < target)
        {
            timer = Timer.SetInterval(OnRoll_Add, interval);
        }
        else
        {
            timer = Timer.SetInterval(OnRoll_Sub, interval);
        }
    }

    void OnRoll_Add()
    {
        value += increments;
        // Overshoot is caught by >=, and OnRollEnd always writes the exact target.
        if (value >= target)
        {
            OnRollEnd();
        }
        else
        {
            txt.text = ""+value;
        }
    }

    void OnRoll_Sub()
    {
        value += increments;
        if (value <= target)
        {
            OnRollEnd();
        }
        else
        {
            txt.text = "" + value;
        }
    }

    void OnRollEnd()
    {
        txt.text = ""+target;
        Stop();
        if (onEnd != null)
        {
            onEnd();
        }
    }

    public void Stop()
    {
        Timer.ClearInterval(timer);
        timer = -1;
    }
}
