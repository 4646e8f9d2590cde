/*
 * A tutorial overlay moved step by step by outside calls. The first step sweeps a finger back and
 * forth across the screen. The third stops that sweep and places the finger over a target to show
 * a tap, and the last hides it. The sweep tween is kept in a SingleTweener so a later step can end
 * it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BeadSort.UI
{
    public class GuidePanel : UIPanelBase
    {
        public Finger finger;
        public Text infoTxt;
        SingleTweener st = new SingleTweener();
        public override bool destoryOnHide => true;
        protected override bool useMask => false;

        [ContextMenu(nameof(SetStep1))]
        public void SetStep1()
        {
            infoTxt.text = $"按住屏幕用瓶子吸球";
            finger.Show();
            var pos = finger.transform.localPosition;
            var w = transform.GetComponent<RectTransform>().rect.width;
            // For example, a width of 1080 puts the finger at x 340, and the tween then swings it
            // to -340 and back every 2s.
            pos.x = w * .5f - 200;
            finger.transform.localPosition = pos;
            st.tween = finger.transform.DOLocalMoveX(-pos.x, 2f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }
        [ContextMenu(nameof(SetStep2))]
        public void SetStep2()
        {
            infoTxt.text = $"松开让小球掉落";
        }
        [ContextMenu(nameof(SetStep3_Test))]
        public void SetStep3_Test()
        {
            // Finds the target by a fixed scene path, so this menu test works only when that
            // object exists.
            SetStep3(GameObject.Find("Canvas/UIRoot/StagePage/TglRootS").transform);
        }
        public void SetStep3(Transform target)
        {
            infoTxt.text = $"点击切换吸瓶颜色";
            // Stops the step-one sweep, otherwise it would keep moving the finger away from the
            // target.
            st.Dispose();
            var pos = target.position;
            // Keeps the finger's own depth and takes only the target's x and y.
            pos.z = finger.transform.position.z;
            finger.transform.position = pos;
            finger.ShowTap();
        }
        [ContextMenu(nameof(SetStep4))]
        public void SetStep4()
        {
            infoTxt.text = $"把小球分类到相同颜色的区域里吧！";
            finger.Hide();
        }

    }
}
