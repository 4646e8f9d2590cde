/*
 * Page variant of UIBase that adds nothing, unlike the masked UIPanelBase.
 */
using UnityEngine;
using DG.Tweening;

public class UIPageBase : UIBase {

}
