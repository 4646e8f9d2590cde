/// <summary>
/// Plain records for an ad outcome and for an ad request carrying its result.
/// </summary>
public class ADResult
{
    public bool isSuccess;
    public ADFailReason failReason;
    public int errorCode; // 优量汇视频播放失败原因
}
public class ADContext
{
    public ADType type;
    public string slot;
    public int id;
    public ADResult result;
}
