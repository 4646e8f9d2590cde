// Common panels shown by UIMgr; GameMgr maps each name to the type of the same name and the prefab
// Prefab/UI/Common/<Name>.
public enum CommonUIName
{
    FadePanel,
    ToasePanel,
    NotifyPanel,
    ChoosePanel,
    WaitPanel,
}
