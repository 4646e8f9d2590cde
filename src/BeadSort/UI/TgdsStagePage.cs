/*
 * Stage page variant with a jump button that starts GameMgr's Fusion jump-out, enabled and
 * disabled together with the base buttons.
 */
using BeadSort.Config;
using I18n;
using UnityEngine;
using UnityEngine.UI;

namespace BeadSort.UI
{

    /// tgds 的关卡页
    public class TgdsStagePage : StagePage
    {
        // 按钮
        public UIButton jumpBtn;


        protected override void OnInit()
        {
            // base.OnInit calls the overridden SetInteractable(false), so jumpBtn starts disabled
            // along with the others.
            jumpBtn.AddClick(On_jumpBtn_Tap);

            base.OnInit();
        }

        protected override void SetInteractable(bool isOn)
        {
            // jumpBtn follows the same state as the base buttons: off until OnStageReady and again
            // after OnStageCpl.
            jumpBtn.interactable = isOn;
            base.SetInteractable(isOn);
        }

        // 点击了跳转
        private void On_jumpBtn_Tap()
        {
            GameMgr.Instance.Fusion_JumpOut();
        }
    }
}
