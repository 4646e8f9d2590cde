/*
 * Carries the payload and the UIs involved in a show or hide switch.
 */
using System;

public class UISwitchEvent
{
    public object data;
    public UIBase showUi;
    public UIBase hideUi;
    public string showUiName;
    public string hideUiName;
    public Action onAsyncCpl;
}
