/// <summary>
/// Detects calendar-day changes by comparing stored day numbers with Timestamp.Day. CheckDatePass()
/// updates cur and emits OnDateChange with the new day, at most once per day. The keyed
/// CheckDatePass(key) stores the day under key in dict and returns true only on its first call each
/// day, while HasPass and GetDate only read dict. Example: two keyed calls on one day give true,
/// then false.
/// </summary>
public class DateCtrler {
    private IFrameworkFacade ff;

    private LocalStorageInt cur = new LocalStorageInt("DateCtrler.cur", 0);

    public LocalStorageDictInt dict = new LocalStorageDictInt("DateCtrler.dict", -1);

    public DateCtrler(IFrameworkFacade ff) {
        this.ff = ff;
    }

    private bool CheckPass(LocalStorageInt ls) {
        var nw = Timestamp.Day;
        if (ls.Value == nw) return false;
        ls.Value = nw;
        return true;
    }

    /// <summary>
    /// 总检查 
    /// </summary>
    public void CheckDatePass() {
        var nw = Timestamp.Day;
        if (cur.Value == nw) return;
        cur.Value = nw;
        ff.ec.Emit(GameEvent.OnDateChange, cur.Value);
    }

    /// <summary>
    /// 判断 - 不检查
    /// </summary>
    public bool HasPass(string key) {
        return dict[key] == Timestamp.Day;
    }

    /// <summary>
    /// 判断
    /// </summary>
    public int GetDate(string key) {
        return dict[key];
    }

    /// <summary>
    /// 检查
    /// </summary>
    public bool CheckDatePass(string key) {
        var nw = Timestamp.Day;
        if (dict[key] == nw) return false;
        dict[key] = nw;
        return true;
    }
}
