using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short message that hides itself; time is passed to the timer in the unit Timer.SetTimeOut uses.
/// </summary>
public class ToasePanel : UIPanelBase {
    public Text msgTxt;
    int timer = -1;

    protected override bool useMask { get { return false; } }

    protected override void OnInit() {
        msgTxt.text = "";
    }

    protected override void OnShow(UISwitchEvent e) {
        var vo = e.data as VO;
        msgTxt.text = vo.msg;
        // Showing again while already open cancels the old timer, so the newest message gets its
        // full time.
        if(timer != -1) {
            Timer.ClearTimeOut(timer);
        }
        timer = Timer.SetTimeOut(HideSelf, vo.time);
    }
    protected override void OnHide(UISwitchEvent e) {
        // A hide from outside leaves the timer pending; clear it so it cannot hide the next toast.
        Timer.ClearTimeOut(timer);
        timer = -1;
    }

    public class VO {
        public string msg;
        public float time;

        public VO(string msg, float time) {
            this.msg = msg;
            this.time = time;
        }
    }
}
