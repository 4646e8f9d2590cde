/*
 * A two-button dialog panel. OnShow takes a VO from the switch event and fills whichever text
 * fields are assigned, and each button runs its VO callback and then hides the panel. OnHide drops
 * the VO, so a tap that arrives after hiding invokes nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChoosePanel : UIPanelBase {
    public Text titleTxt;
    public Text msgTxt;
    public Text yesBtnTxt;
    public Text noBtnTxt;

    public UIButton yesBtn;
    public UIButton noBtn;

    ChoosePanel.VO vo;

    protected override bool isHideByMask { get { return false; } }

    protected override void OnInit() {
        // Text fields are optional; each one is touched only if it is assigned.
        if(titleTxt) titleTxt.text = "";
        if(msgTxt) msgTxt.text = "";
        if(yesBtnTxt) yesBtnTxt.text = "";
        if(noBtnTxt) noBtnTxt.text = "";
        yesBtn?.AddClick(On_yesBtn_Tap);
        noBtn?.AddClick(On_noBtn_Tap);
    }
    protected override void OnShow(UISwitchEvent e) {
        // e.data must be a ChoosePanel.VO; with anything else vo is null and the reads below
        // throw.
        vo = e.data as VO;
        if(titleTxt) titleTxt.text = vo.title;
        if(msgTxt) msgTxt.text = vo.msg;
        if(yesBtnTxt) yesBtnTxt.text = vo.yesBtnInfo;
        if(noBtnTxt) noBtnTxt.text = vo.noBtnInfo;
    }
    protected void On_yesBtn_Tap() {
        // The callback runs before HideSelf, while the panel is still shown.
        vo?.onYes?.Invoke();
        HideSelf();
    }
    protected void On_noBtn_Tap() {
        vo?.onNo?.Invoke();
        HideSelf();
    }
    protected override void OnHide(UISwitchEvent e) {
        vo = null;
    }

    public class VO {
        public string title;
        public string msg;
        public string yesBtnInfo;
        public string noBtnInfo;
        public Action onYes;
        public Action onNo;
    }
}
