/*
 * Panel whose mask is not wired to hide it. It shows an optional message taken from a VO passed as
 * the switch event's data.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WaitPanel : UIPanelBase
{
    public Text msgTxt;

    protected override bool isHideByMask
    {
        get { return false; }
    }

    protected override void OnInit()
    {
        if (msgTxt) msgTxt.text = "";
    }

    protected override void OnShow(UISwitchEvent e)
    {
        // With no data, the previous message is left as it was.
        if (e.data == null) return;
        var vo = e.data as VO;
        if (msgTxt) msgTxt.text = vo.msg;
    }

    public class VO
    {
        public string msg;

        public VO(string msg)
        {
            this.msg = msg;
        }
    }
}
