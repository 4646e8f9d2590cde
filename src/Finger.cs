/*
 * Poses a two-part pointer by setting the Z Euler angles of head and hand from inspector values. A
 * tap is animated with a looping DOTween rotation of hand. Every method except Show first disposes
 * the tween held in st, so at most one tween runs at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Finger : MonoBehaviour
{
    public Transform head;
    public Transform hand;

    public float pointHeadZ;
    public float pointHandZ;

    public float tapFromHeadZ;
    public float tapFromHandZ;
    public float tapToZ;
    public float tapTime = 0.5f;

    SingleTweener st = new SingleTweener();

    [ContextMenu("Show")]
    public void Show() {
        gameObject.SetActive(true);
    }

    [ContextMenu("Hide")]
    public void Hide() {
        st.Dispose();
        gameObject.SetActive(false);
    }

    [ContextMenu("Stop")]
    public void Stop() {
        st.Dispose();
    }

    [ContextMenu("ShowPoint")]
    public void ShowPoint() {
        st.Dispose();

        head.localEulerAngles = Vector3.forward * pointHeadZ;
        hand.localEulerAngles = Vector3.forward * pointHandZ;
    }

    [ContextMenu("ShowTap")]
    public void ShowTap() {
        ShowPress();

        // Loops of -1 keep the tween running until it is disposed. LocalAxisAdd adds tapToZ to the
        // press angle, and Yoyo swings hand back over tapTime.
        st.tween = hand.DOLocalRotate(Vector3.forward * tapToZ, tapTime, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo);
    }

    [ContextMenu("ShowPress")]
    public void ShowPress() {
        st.Dispose();

        head.localEulerAngles = Vector3.forward * tapFromHeadZ;
        hand.localEulerAngles = Vector3.forward * tapFromHandZ;
    }

    [ContextMenu("ShowRelease")]
    public void ShowRelease() {
        st.Dispose();

        head.localEulerAngles = Vector3.forward * tapFromHeadZ;
        hand.localEulerAngles = Vector3.forward * tapToZ;
    }
}
