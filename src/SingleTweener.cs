using DG.Tweening;

public class SingleTweener
{
    public bool isFree
    {
        get { return _tn == null; }
    }

    public Tween tween
    {
        set
        {
            Dispose();
            // The tween's own OnComplete is kept and called from ours, since setting ours replaces
            // it.
            _onCpl=value.onComplete;
            _tn = value.OnComplete(OnCpl);
        }
    }

    TweenCallback _onCpl;
    Tween _tn;

    void OnCpl()
    {
        // Cleared before the callback so it may assign a new tween with its own completion.
        _tn = null;
        var onCpl = _onCpl;
        _onCpl = null;
        onCpl?.Invoke();
    }

    public void Dispose()
    {
        _onCpl = null;
        if (isFree) return;
        // A completed tween is not killed again; a running one is killed before release.
        if (!_tn.IsComplete()) _tn.Kill();
        _tn = null;
    }
}
