/*
 * One colour toggle: Set tints the toggle image and stores the ColorSet, and turning the toggle on
 * reports that colour through onVC.
 */
using BeadSort.Config;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BeadSort.UI
{
    public class StageBtnItem : MonoBehaviour
    {
        public ColorSet color = ColorSet.Default;
        public Toggle tgl;
        public Action<ColorSet> onVC;

        private void Awake()
        {
            // isOn is reset before the listener is added, so this reset never raises onVC.
            tgl.isOn = false;
            tgl.onValueChanged.AddListener(OnTglVC);
        }

        private void OnTglVC(bool isOn)
        {
            // Turning off is ignored, so a toggle group switching items reports only the newly
            // chosen colour.
            if (isOn)
            {
                onVC?.Invoke(color);
            }
        }

        public void Set(ColorSet color)
        {
            tgl.image.color = color.uiColor;
            this.color = color;
        }
    }
}
