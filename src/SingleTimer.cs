using UnityEngine;
using System;

public class SingleTimer
{
    public bool isFree{ get { return _timer == -1; } }

    private int _timer = -1;
    private Action _onTimeOut;

    public void Run( Action onTimeOut, float time = 0)
    {
        // Running again cancels the pending timeout and drops its callback.
        Dispose();
        _onTimeOut = onTimeOut;
        _timer = Timer.SetTimeOut(this.OnCpl, time);
    }

    private void OnCpl()
    {
        // Marked free and cleared before the callback runs, so the callback may call Run again.
        _timer = -1;
        var onTimeOut = _onTimeOut;
        _onTimeOut = null;
        onTimeOut?.Invoke();
    }

    public void Dispose()
    {
        // Callback dropped first so a disposed timer never fires even if it was already free.
        _onTimeOut = null;
        if (isFree) return;
        Timer.ClearTimeOut(_timer);
        _timer = -1;
    }
}
