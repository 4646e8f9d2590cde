/*
 * Fills the progress slider from 0 to 1 over 0.5 seconds, then calls the TweenCallback passed as
 * show data, which GameMgr sets to ResLoadCpl. Other data becomes null through "as", and then
 * nothing runs at the end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BeadSort.UI
{
    //==========================
    public class LoadPage : UIPageBase
    {
        public Slider pcsSld;

        protected override void OnInit()
        {
        }

        protected override void OnShow(UISwitchEvent e)
        {
            pcsSld.value = 0;
            pcsSld
                .DOValue(1, 0.5f)
                .OnComplete(e.data as TweenCallback);
        }
    }
}
