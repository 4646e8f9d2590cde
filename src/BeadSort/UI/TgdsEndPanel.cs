using UnityEngine;

namespace BeadSort.UI
{
    /// <summary>
    /// An end panel that adds a jump button. The button is hidden on each show and appears together
    /// with the next button. A tap on it calls the game manager's Fusion_JumpOut.
    /// </summary>
    public class TgdsEndPanel : BeadSort.UI.EndPanel
    {
        public UIButton jumpBtn;

        protected override void OnInit()
        {
            // The click is registered before the base setup, which registers the next button.
            jumpBtn.AddClick(On_jumpBtn_Tap);
            base.OnInit();
        }
        protected override void OnShow(UISwitchEvent e)
        {
            jumpBtn.gameObject.SetActive(false);
            base.OnShow(e);
        }
        public override void ShowNextBtn()
        {
            jumpBtn.gameObject.SetActive(true);
            base.ShowNextBtn();
        }
        void On_jumpBtn_Tap()
        {
            FrameworkFacade<GameMgr>.Instance.Fusion_JumpOut();
        }
    }
}
