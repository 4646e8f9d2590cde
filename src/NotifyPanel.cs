/*
 * A one-button message panel. OnShow takes a VO from the switch event and fills whichever text
 * fields are assigned, and tapping OK runs onClose and then hides the panel. OnHide clears the VO,
 * so a late tap calls nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NotifyPanel : UIPanelBase {
    public Text titleTxt;
    public Text msgTxt;
    public Text okBtnTxt;
    public UIButton okBtn;

    NotifyPanel.VO vo;

    protected override bool isHideByMask { get { return false; } }

    protected override void OnInit() {
        if(titleTxt) titleTxt.text = "";
        if(msgTxt) msgTxt.text = "";
        if(okBtnTxt) okBtnTxt.text = "";
        okBtn?.AddClick(On_okBtn_Tap);
    }
    protected override void OnShow(UISwitchEvent e) {
        // e.data must be a NotifyPanel.VO; otherwise vo is null and the reads below throw.
        vo = e.data as VO;
        if(titleTxt) titleTxt.text = vo.title;
        if(msgTxt) msgTxt.text = vo.msg;
        if(okBtnTxt) okBtnTxt.text = vo.okBtnInfo;
    }
    protected void On_okBtn_Tap() {
        vo?.onClose?.Invoke();
        HideSelf();
    }
    protected override void OnHide(UISwitchEvent e) {
        vo = null;
    }

    public class VO {
        public string title;
        public string msg;
        public string okBtnInfo;
        public Action onClose;
    }
}
