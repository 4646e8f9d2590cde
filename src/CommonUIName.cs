/// <summary>
/// Common panels shown by UIMgr; GameMgr maps each name to the type of the same name and the prefab
/// Prefab/UI/Common/&lt;Name&gt;.
/// </summary>
public enum CommonUIName
{
    FadePanel,
    ToasePanel,
    NotifyPanel,
    ChoosePanel,
    WaitPanel,
}
