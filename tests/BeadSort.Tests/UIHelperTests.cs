/*
 * Exercises the game's UI helpers (pooled rising text, page dragging, hint finger and breath
 * tween, guide canvases, billboards and spinners, and button click routing) on live GameObjects.
 * Each test builds its objects in code, drives them through their public calls, and checks
 * transforms, components or logs after the inherited Run calls between assertions.
 */
using System;
using System.Collections.Generic;
using BeadSort.StageLv.Mono;
using BeadSortExample;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace BeadSort.Tests
{
    public class UIHelperTests : GameTest
    {
        /// <summary>
        /// Records every index passed to OnItemSelect, so the test can check the order in which
        /// pages were selected.
        /// </summary>
        public class Pages : PageDrag
        {
            public List<int> picked = new List<int>();
            protected override void OnItemSelect(int index) { picked.Add(index); }
        }

        /// <summary>
        /// Creates a RectTransform 100 high under parent; the false argument to SetParent keeps
        /// local values, so the width is not rescaled by the parent.
        /// </summary>
        static RectTransform Rect(string name, Transform parent, float width)
        {
            var rt = new GameObject(name, typeof(RectTransform)).GetComponent<RectTransform>();
            rt.SetParent(parent, false);
            rt.sizeDelta = new Vector2(width, 100);
            return rt;
        }

        [Fact]
        public void Rise_text_rises_and_returns_its_item_to_the_pool()
        {
            var pfb = new GameObject("Item").AddComponent<Text>();
            // The prefab sits under a RectTransform root, and the test checks each shown item
            // against that local space.
            pfb.transform.SetParent(new GameObject("Rise", typeof(RectTransform)).transform, false);
            var rise = new RiseText(pfb, 0.3f, 50);
            var item = rise.Show("+5");
            Assert.Equal("+5", item.text);
            Run(0.15f);
            // Halfway through the 0.3 s rise, the item is expected strictly between its start and
            // the full 50-unit height.
            Assert.InRange(item.transform.localPosition.y, 1, 49);
            Run(0.3f);
            Assert.False(item.gameObject.activeSelf);
            Assert.Equal(Vector3.zero, item.transform.localPosition);
            // Show with no text hands back the same instance, which shows the item went back to
            // the pool and is reused rather than a new one created.
            Assert.Same(item, rise.Show());
        }

        [Fact]
        public void Page_drag_snaps_the_page_under_the_centre_and_clamps_at_the_ends()
        {
            // A 100-wide view over a 300-wide strip of three 100-wide pages, so each page step
            // moves the strip by 100.
            var view = Rect("View", null, 100);
            var strip = Rect("Strip", view, 300);
            for (int i = 0; i < 3; i++) Rect("P" + i, strip, 100);
            var go = new GameObject("Drag");
            // The object is inactive while the component is added, so Unity holds off Awake and
            // OnEnable until target and curIndex are set.
            go.SetActive(false);
            var pages = go.AddComponent<Pages>();
            pages.target = strip;
            pages.curIndex = 1;
            go.SetActive(true);
            pages.Init();
            // Page 1 is the middle page, so it lines up with the view centre at x = 0.
            Assert.Equal(0, strip.anchoredPosition.x, 3);

            pages.OnBeginDrag(new PointerEventData(null) { delta = new Vector2(-70, 30) });
            pages.OnDrag(new PointerEventData(null) { delta = new Vector2(-60, 0) });
            // The begin-drag delta counts as well: -70 + -60 = -130, and the vertical 30 is
            // dropped.
            Assert.Equal(new Vector2(-130, 0), strip.anchoredPosition);
            pages.OnEndDrag(new PointerEventData(null));
            Run(0.3f);
            // At -130 the page whose centre is nearest is page 2, so the strip snaps to -100.
            Assert.Equal(-100, strip.anchoredPosition.x, 3);
            pages.OnBeginDrag(new PointerEventData(null) { delta = new Vector2(1000, 0) });
            pages.OnEndDrag(new PointerEventData(null));
            Run(0.3f);
            // Starting from -100, a +1000 drag goes past page 0, and the strip is clamped there at
            // x = 100.
            Assert.Equal(100, strip.anchoredPosition.x, 3);
            // Init selects 1, the first snap selects 2, and the clamped snap selects 0.
            Assert.Equal(new[] { 1, 2, 0 }, pages.picked);
        }

        [Fact]
        public void Finger_taps_until_another_pose_and_breath_swings_around_unit_scale()
        {
            var finger = new GameObject("Finger").AddComponent<Finger>();
            finger.head = new GameObject("Head").transform;
            finger.hand = new GameObject("Hand").transform;
            finger.tapFromHandZ = 10;
            finger.tapToZ = 20;
            finger.ShowTap();
            Assert.Equal(10, finger.hand.localEulerAngles.z, 3);
            Run(0.25f);
            // The tap swing is expected to stay away from its 10-degree start while it keeps
            // looping, until another pose is shown.
            Assert.InRange(finger.hand.localEulerAngles.z, 11, 29.5f);
            Run(0.5f);
            Assert.InRange(finger.hand.localEulerAngles.z, 11, 29.5f);
            finger.ShowPoint();
            Run(0.3f);
            Assert.Equal(0, finger.hand.localEulerAngles.z, 3);
            finger.Hide();
            Assert.False(finger.gameObject.activeSelf);

            var tsf = new GameObject("Breath").transform;
            tsf.localScale = Vector3.one * 3;
            TweenLib.Breath(tsf, 1.2f, 1f);
            // Breath resets the scale to one at once, dropping the earlier scale of 3.
            Assert.Equal(Vector3.one, tsf.localScale);
            float min = 9, max = 0;
            for (int i = 0; i < 60; i++)
            {
                Run(Host.FrameTime);
                min = Mathf.Min(min, tsf.localScale.x);
                max = Mathf.Max(max, tsf.localScale.x);
            }
            // Over 60 frames, the scale is expected to swing roughly 0.1 below and above one.
            Assert.InRange(min, 0.88f, 0.95f);
            Assert.InRange(max, 1.05f, 1.12f);
        }

        [Fact]
        public void Guide_canvases_lift_an_element_and_are_removed_again()
        {
            var gh = new GuideHelper();
            var star = new GameObject("Star", typeof(RectTransform));
            star.SetActive(false);
            // The instance overload adds 500 to the order (2 gives 502) and adds a raycaster, but
            // leaves the object's active state alone.
            gh.AddCanvas(star, 2);
            Assert.False(star.activeSelf);
            var cv = star.GetComponent<Canvas>();
            Assert.True(cv.overrideSorting);
            Assert.Equal(502, cv.sortingOrder);
            Assert.True(star.GetComponent<GraphicRaycaster>());
            var row = new GameObject("Row", typeof(RectTransform));
            // The static overload with false gets no raycaster, and it is not tracked by gh.
            GuideHelper.AddCanvas(row, 7, false);
            Assert.False(row.GetComponent<GraphicRaycaster>());
            gh.ClearAllCanvas();
            // Unity's Destroy finishes at the end of a frame, so time is run before the components
            // are checked as gone.
            Run(0.04f);
            Assert.False(star.GetComponent<Canvas>() || star.GetComponent<GraphicRaycaster>());
            // Only canvases added through the instance are cleared, so the row's canvas stays.
            Assert.True(row.GetComponent<Canvas>());
        }

        [Fact]
        public void Billboards_follow_only_the_camera_tilt_and_spinners_turn_per_second()
        {
            var cam = new GameObject("Cam").transform;
            cam.rotation = Quaternion.Euler(30, 40, 10);
            var look = new GameObject("Look").AddComponent<LookAt>();
            look.target = cam;
            var spin = new GameObject("Spin").AddComponent<RotSelfY>();
            spin.speed = 90;
            var board = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/AreaBillboard")).GetComponent<AreaBillboard>();
            board.Init(cam, Color.red);
            Assert.Equal(("0%", Color.red), (board.txt.text, board.txt.color));
            var tilt = Quaternion.Euler(30, 0, 0);
            // The camera's rotation is (30, 40, 10), but the board copies only the 30-degree
            // pitch.
            Assert.InRange(Quaternion.Angle(tilt, board.transform.rotation), 0, 0.01f);
            board.SetPcs(0.456f);
            // 0.456 gives 45%, so the value is truncated and not rounded.
            Assert.Equal("45%", board.txt.text);
            Run(1f);
            Assert.InRange(Quaternion.Angle(tilt, look.transform.rotation), 0, 0.01f);
            // A speed of 90 turns 90 degrees in one second.
            Assert.Equal(90, spin.transform.eulerAngles.y, 1);
        }

        [Fact]
        public void A_button_click_reaches_global_listeners_its_callback_and_its_style_with_its_owner()
        {
            var log = new List<string>();
            var canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
            // The owner reported in the event is the panel under UIRoot, not the button's direct
            // parent Box.
            var panel = Rect("Panel(Clone)", Rect("UIRoot", canvas, 0), 0);
            var btn = Rect("Btn", Rect("Box", panel, 0), 0).gameObject.AddComponent<UIButton>();
            UIButton.Init(canvas, 2, (b, style) => log.Add("style" + style));
            Action<UIButton.Event> any = e => log.Add($"{e.uiOwner.name}/{e.btn.name} {e.caller}");
            UIButton.On(any);
            try
            {
                btn.AddClick(() => log.Add("own"), "me");
                // The test expects this second registration to have no effect: only "own" is
                // logged.
                btn.AddClick(() => log.Add("second"));
                btn.onClick.Invoke();
                btn.RemoveClick();
                // After RemoveClick, invoking logs nothing, not the global listener and not the
                // style callback either.
                btn.onClick.Invoke();
                // Global listeners run first, then the button's own callback, then the style
                // callback with the style 2 given to Init.
                Assert.Equal(new[] { "Panel(Clone)/Btn me", "own", "style2" }, log);
            }
            finally
            {
                // UIButton keeps static listeners and settings, so they are reset here to keep
                // other tests clean.
                UIButton.Off(any);
                UIButton.Init(null, 0, null);
            }
        }
    }
}
