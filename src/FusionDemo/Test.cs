/*
 * Demo component that keeps itself across scene loads. It hides itself while FusionMgr runs the
 * other gameplay, and shows itself again when the callback given to SetJumpOut is invoked.
 */
using BeadSort;
using UnityEngine;
using UnityEngine.UI;

namespace FusionDemo
{
    public class Test : MonoBehaviour
    {
        public Text lvTxt;
        public Button nextBtn;
        public Button beadBtn;


        int lv = 1;
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            FusionMgr.Init();
            FusionMgr.SetJumpOut(OnJumpOut);    //设置跳出回调

            nextBtn.onClick.AddListener(On_nextBtn_Tap);
            beadBtn.onClick.AddListener(On_beadBtn_Tap);
        }
        void OnJumpOut()
        {
            gameObject.SetActive(true);
        }

        private void On_nextBtn_Tap()
        {
            // lv starts at 1, so the first tap shows 第2关.
            lv++;
            lvTxt.text = "第" + lv + "关";
        }

        private void On_beadBtn_Tap()
        {
            gameObject.SetActive(false);
            FusionMgr.JumpIn(); //进入搬珠玩法
        }
    }
}
