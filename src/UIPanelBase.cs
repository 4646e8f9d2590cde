/*
 * Panel UI that creates a coloured mask in its pre-init step and hands it to the manager's
 * SetLayer. When isHideByMask is true, it gives the mask HideSelf as its callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelBase : UIBase {

    protected Image mask;

    protected virtual bool useMask { get { return true; } }

    protected virtual float maskAlpha { get { return 0.25f; } }

    protected virtual Color maskColor { get { return Color.black; } }

    protected virtual bool isHideByMask { get { return true; } }


    [ContextMenu("HideSelf")]
    protected void HideSelf()
    {
        mgr.HidePanel(uiName, null);
    }

    protected override void OnPreInit()
    {
        if (!useMask) return;

        Color color = maskColor;
        // maskAlpha replaces the alpha of maskColor, so the defaults give black at 0.25.
        color.a = maskAlpha;
        
        if (!isHideByMask)
        {
            mask = UIMgr.Tools.CreateMask(transform, color);
        }
        else
        {
            mask = UIMgr.Tools.CreateMask(transform, color, HideSelf);
        }
        mgr.SetLayer(mask);
    }

}
