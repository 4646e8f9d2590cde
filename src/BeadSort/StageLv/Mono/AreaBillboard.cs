/*
 * Shows an area's fill as a whole-number percentage, and every frame copies only the pitch of its
 * target onto its own rotation, so the label tilts with the camera and never yaws or rolls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BeadSort.StageLv.Mono
{
    public class AreaBillboard : MonoBehaviour
    {
        public Text txt;
        public Transform target;
        private void Update()
        {
            if (!target) return;
            transform.rotation = Quaternion.Euler(
                target.rotation.eulerAngles.x
                , 0
                , 0);
        }
        public void SetPcs(float pcs)
        {
            // The cast truncates, so 0.999 shows as 99% and only a full 1.0 shows 100%.
            txt.text = $"{(int)(pcs * 100)}%";
        }

        public void Init(Transform target, Color color)
        {
            this.target = target;
            txt.color = color;
            // Applies the rotation at once, so the label is oriented correctly before the first
            // frame.
            Update();
            SetPcs(0f);
        }
    }
}
