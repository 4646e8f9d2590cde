/*
 * Lets a row of equal-width children be dragged horizontally, then snaps it so one child lines up
 * with the content's anchor point. PageDrag receives Unity drag events and forwards the pointer
 * delta to a PageDragtor. While dragging, the dragtor shifts the content RectTransform directly.
 * On release it picks a child by dividing the measured offset by the child width, then tweens
 * there. Update must run before any move, because it measures the first child's width, which every
 * index calculation uses; the chosen index is reported through onItemSelect.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class PageDragtor
{
    protected float totleDelta;
    protected float time = 0.2f;
    protected float itemEdge;
    protected float maxOfs;
    protected float harfItemEdge;
    protected RectTransform target;
    protected RectTransform parent;
    protected Vector2 _tempV2;
    protected abstract float GetChildLeft2ParentCenter();
    protected abstract void Drag(Vector2 delta);
    protected abstract void DoMove(float delta);
    protected abstract void DoMoveQuick(float delta);
    protected SingleTweener st = new SingleTweener();
    public event Action<int> onItemSelect;
    public PageDragtor(RectTransform target, float time)
    {
        this.target = target;
        this.time = time;
        this.parent = target.parent.GetComponent<RectTransform>();
    }

    public virtual PageDragtor Update()
    {
        harfItemEdge = itemEdge * 0.5f;
        return this;
    }

    public void OnBeginDrag(Vector2 delta)
    {
        st.Dispose();
        Drag(delta);
    }

    public void OnDrag(Vector2 delta)
    {
        Drag(delta);
    }

    /// <summary>
    /// The index is the offset truncated by the child width. With itemEdge 100, an offset of 180
    /// gives index 1, whose centre lies at 150, so DoMove(30) shifts the content 30 to the right
    /// and the offset becomes 150.
    /// </summary>
    public void OnEndDrag()
    {
        var cl2pc = GetChildLeft2ParentCenter();
        int index = (int)(cl2pc / itemEdge);
        MoveTo(index, cl2pc);
        totleDelta = 0;
    }

    public void QuickMoveTo(int i)
    {
        st.Dispose();
        MoveToQuick(i, GetChildLeft2ParentCenter());
    }

    public void MoveTo(int i)
    {
        st.Dispose();
        MoveTo(i, GetChildLeft2ParentCenter());
    }

    private void MoveTo(int i, float cl2pc)
    {
        // Requests outside the children, such as -1 or an index past the end, land on the first or
        // last child.
        i = Mathf.Clamp(i, 0, target.childCount - 1);
        var childLeft = i * itemEdge + harfItemEdge;
        DoMove(cl2pc - childLeft);
        onItemSelect?.Invoke(i);
    }

    private void MoveToQuick(int i, float cl2pc)
    {
        i = Mathf.Clamp(i, 0, target.childCount - 1);
        var childLeft = i * itemEdge + harfItemEdge;
        DoMoveQuick(cl2pc - childLeft);
        onItemSelect?.Invoke(i);
    }
}


public class PageDragtorH : PageDragtor
{

    float _leftOfs;
    Vector2 tv2;
    public PageDragtorH(RectTransform target, float time) : base(target, time)
    {
    }
    private float GetPivot2Left(RectTransform rt)
    {
        return rt.sizeDelta.x * (0 - rt.pivot.x);
    }

    private float GetPivot2Right(RectTransform rt)
    {
        return rt.sizeDelta.x * (1 - rt.pivot.x);
    }

    private float GetPivot2Center(RectTransform rt)
    {
        return rt.sizeDelta.x * (0.5f - rt.pivot.x);
    }

    /// <summary>
    /// Distance from the content's left edge to its anchor point: anchored x plus the non-positive
    /// pivot-to-left offset gives the left edge, which is then negated. Dragging right lowers it.
    /// </summary>
    protected override float GetChildLeft2ParentCenter()
    {
        return -(target.anchoredPosition.x + GetPivot2Left(target));
    }

    public override PageDragtor Update()
    {
        _leftOfs = GetPivot2Left(target);
        maxOfs = target.sizeDelta.x - itemEdge;
        itemEdge = target.GetChild(0).GetComponent<RectTransform>().rect.width;
        return base.Update();
    }

    protected override void Drag(Vector2 delta)
    {
        _tempV2.x = delta.x;
        // Only the horizontal part of the pointer delta is applied; _tempV2.y is never set, so it
        // stays zero.
        target.anchoredPosition += _tempV2;
    }

    protected override void DoMove(float delta)
    {
        st.tween = target.DOLocalMoveX(target.localPosition.x + delta, time);
    }
    protected override void DoMoveQuick(float delta)
    {
        tv2 = target.anchoredPosition;
        tv2.x += delta;
        target.anchoredPosition = tv2;
    }
}



public abstract class PageDrag : MonoBehaviour, IEndDragHandler, IEventSystemHandler, IDragHandler, IBeginDragHandler
{
    public bool isHorizontal;
    public float time = 0.2f;
    public int curIndex = -1;
    public RectTransform target;
    protected PageDragtor dv;
    private void Awake()
    {
        dv = new PageDragtorH(target, time);
        dv.onItemSelect += OnItemSelect;
    }

    protected abstract void OnItemSelect(int index);

    /// <summary>
    /// Call after the children are laid out. It measures the first child's width, then jumps
    /// without a tween to curIndex, which is clamped to the first child while it is -1.
    /// </summary>
    public void Init()
    {
        dv.Update();
        dv.QuickMoveTo(curIndex);
    }

    public void OnBeginDrag(PointerEventData e)
    {
        dv.OnBeginDrag(e.delta);
    }

    public void OnDrag(PointerEventData e)
    {
        dv.OnDrag(e.delta);
    }

    public void OnEndDrag(PointerEventData e)
    {
        dv.OnEndDrag();
    }
}
