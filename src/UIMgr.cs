/*
 * Init must run before anything else. It builds the canvas, an orthographic UI camera, and the
 * UIRoot node that every panel is instantiated under. A panel is made on its first ShowPanel from
 * the CreateConfig registered under its name, then cached in uis and reused. HidePanel deactivates
 * it, or destroys and uncaches it when destoryOnHide is set. showing holds the shown names in show
 * order, and sibling order under UIRoot follows it, except that the fade panel is kept last. The
 * common-UI methods are ShowPanel calls carrying each panel's VO.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Builds the UI canvas and shows/hides UIs by name. Hierarchy: root/Canvas/UIRoot/<Prefab>(Clone).
public class UIMgr : MonoBehaviour
{
    /// <summary>
    /// Settings that Init reads once. width and height become both the canvas size and the scaler's
    /// reference resolution.
    /// </summary>
    public class Config
    {
        public Dictionary<string, CreateConfig> createCfgs;
        public int width = 750;
        public int height = 1334;
        /// <summary>
        /// When null, the canvas is created at the scene root.
        /// </summary>
        public Transform root;
        /// <summary>
        /// When true, the canvas is rendered through the UI camera in ScreenSpaceCamera mode
        /// instead of as an overlay.
        /// </summary>
        public bool is3D;
    }

    public class CreateConfig
    {
        public string path;
        public string name;
        public Type type;
    }

    public enum Event
    {
        UI_SHOW,
    }

    /// <summary>
    /// Unity's built-in UI layer. The canvas, the camera and objects passed to SetLayer are put on
    /// it.
    /// </summary>
    const int UI_LAYER = 5;

    /// <summary>
    /// The canvas's RectTransform, not cfg.root.
    /// </summary>
    public RectTransform root { get; private set; }
    public Camera camera { get; private set; }

    Config cfg;
    Canvas canvas;
    RectTransform uiRoot;
    Image inputBlock;
    // 已创建的 UI（按名字缓存），以及正在显示的 UI（按显示顺序）
    Dictionary<string, UIBase> uis = new Dictionary<string, UIBase>();
    List<string> showing = new List<string>();
    EventCenter<UISwitchEvent> ec = new EventCenter<UISwitchEvent>();

    /// <summary>
    /// Key of the fade panel. It matches the name ShowPanel(Enum) stores the panel under, since
    /// both use the enum member's ToString.
    /// </summary>
    static readonly string FADE = CommonUIName.FadePanel.ToString();

    public void Init(Config cfg)
    {
        this.cfg = cfg;
        // A null map is replaced so that GetOrCreate can look names up without a null check.
        if (cfg.createCfgs == null) cfg.createCfgs = new Dictionary<string, CreateConfig>();

        // 画布
        canvas = Tools.CreateCanvas_Overlay(cfg.root, cfg.width, cfg.height);
        root = canvas.GetComponent<RectTransform>();
        root.gameObject.layer = UI_LAYER;

        // UI 相机
        var camGo = new GameObject("UICamera");
        camGo.layer = UI_LAYER;
        camGo.transform.SetParent(root, false);
        camera = camGo.AddComponent<Camera>();
        camera.orthographic = true;
        // Clears only depth, so this camera draws over what lower-depth cameras rendered (its own
        // depth is 10) without erasing it. cullingMask 1 << 5 = 32 limits it to the UI layer.
        camera.clearFlags = CameraClearFlags.Depth;
        camera.cullingMask = 1 << UI_LAYER;
        camera.depth = 10;
        if (cfg.is3D)
        {
            // In the default overlay mode, the canvas does not use the camera at all.
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = camera;
        }

        // 所有 UI 的父节点
        uiRoot = Tools.AddEmptyFullChild("UIRoot", root);
    }

    #region 显示/隐藏
    public UIBase ShowPanel(Enum name, object data = null)
    {
        return ShowPanel(name.ToString(), data);
    }

    public UIBase ShowPanel(string name, object data = null)
    {
        var ui = GetOrCreate(name);
        // null when there is no create config or prefab; GetOrCreate has already logged the error.
        if (!ui) return null;

        ui.gameObject.SetActive(true);
        ui.transform.SetAsLastSibling();
        // Removing and then adding moves the name to the end, so showing an already shown panel
        // raises it without a duplicate entry.
        showing.Remove(name);
        showing.Add(name);
        // Re-raises the fade panel after this panel took the last sibling slot. With the fade
        // showing, a newly shown toast goes last, and then the fade moves back above it.
        KeepFadeOnTop();

        var e = new UISwitchEvent { data = data, showUi = ui, showUiName = name };
        // Show runs before UI_SHOW is emitted, so listeners get a panel that has already handled
        // its data.
        ui.Show(e);
        ec.Emit(Event.UI_SHOW, e);
        return ui;
    }

    public void HidePanel(Enum name, object data = null)
    {
        HidePanel(name.ToString(), data);
    }

    public void HidePanel(string name, object data = null)
    {
        // 没在显示的 UI 忽略
        if (!showing.Remove(name)) return;
        // A panel destroyed elsewhere fails Unity's null test; its name has already left showing
        // on the line above.
        if (!uis.TryGetValue(name, out UIBase ui) || !ui) return;

        var e = new UISwitchEvent { data = data, hideUi = ui, hideUiName = name };
        ui.Hide(e);
        // Hide 里可能又显示了自己
        if (!showing.Contains(name))
        {
            if (ui.destoryOnHide)
            {
                // Delete runs and the cache entry is removed before the object is destroyed, so
                // the next ShowPanel of this name instantiates the prefab again.
                ui.Delete();
                uis.Remove(name);
                Destroy(ui.gameObject);
            }
            else
            {
                ui.gameObject.SetActive(false);
            }
        }
    }

    // Hides every shown UI, top first, except the fade panel while it runs.
    public void HideAllPanel()
    {
        // Copied first because HidePanel edits showing. Going from the end hides the most recently
        // shown panel first.
        var names = showing.ToArray();
        for (int i = names.Length - 1; i >= 0; i--)
        {
            // The fade panel stays in showing and on screen.
            if (names[i] == FADE) continue;
            HidePanel(names[i], null);
        }
    }

    public T GetPanel<T>(Enum name) where T : UIBase
    {
        // null when the panel was never created, was destroyed, or is not a T.
        return Get(name.ToString()) as T;
    }

    public T GetPage<T>(Enum name) where T : UIBase
    {
        // Same lookup as GetPanel.
        return Get(name.ToString()) as T;
    }

    public void Listen(bool isOn, Event e, Action<UISwitchEvent> handler)
    {
        ec.Listen(isOn, e, handler);
    }
    #endregion

    #region 通用 UI
    public void Fade(Action onFadeIn, float duration)
    {
        // The fade panel is a normal cached panel: each call shows it again with new VO data,
        // raising it if it is already shown.
        ShowPanel(CommonUIName.FadePanel, new FadePanel.VO { type = FadePanel.VO.Type.AutoFade, onFadeIn = onFadeIn, duration = duration });
    }

    /// 淡入后停在黑屏，需要 FadeOut 结束
    public void FadeIn(Action onFadeIn, float duration)
    {
        ShowPanel(CommonUIName.FadePanel, new FadePanel.VO { type = FadePanel.VO.Type.FadeIn, onFadeIn = onFadeIn, duration = duration });
    }

    public void FadeOut(Action onFadeOut, float duration)
    {
        ShowPanel(CommonUIName.FadePanel, new FadePanel.VO { type = FadePanel.VO.Type.FadeOut, onFadeOut = onFadeOut, duration = duration });
    }

    public void ShowToase(string msg, float time)
    {
        ShowPanel(CommonUIName.ToasePanel, new ToasePanel.VO(msg, time));
    }

    public void ShowNotify(string title, string msg, string okBtnInfo, Action onClose)
    {
        ShowPanel(CommonUIName.NotifyPanel, new NotifyPanel.VO { title = title, msg = msg, okBtnInfo = okBtnInfo, onClose = onClose });
    }

    public void ShowChoose(string title, string msg, Action onYes, string yesBtnInfo, string noBtnInfo, Action onNo)
    {
        ShowPanel(CommonUIName.ChoosePanel, new ChoosePanel.VO { title = title, msg = msg, onYes = onYes, yesBtnInfo = yesBtnInfo, noBtnInfo = noBtnInfo, onNo = onNo });
    }

    // A transparent full-screen image above the UIs shown so far that swallows input while on;
    // panels shown after it (the fake ad dialogs) go above it.
    public void SetInputBlock(bool isOn)
    {
        if (!inputBlock)
        {
            var rt = Tools.AddEmptyFullChild("InputBlock", uiRoot);
            inputBlock = rt.gameObject.AddComponent<Image>();
            // Fully transparent but still a raycast target, so it catches clicks without hiding
            // anything.
            inputBlock.color = Color.clear;
        }
        inputBlock.gameObject.SetActive(isOn);
        // Placed last among UIRoot's children, so it covers the panels already there, while panels
        // shown later become last siblings above it. It is not in showing, so KeepFadeOnTop and
        // HideAllPanel leave it alone.
        if (isOn) inputBlock.transform.SetAsLastSibling();
    }

    /// 放到 UI 层，让 UI 相机渲染
    public void SetLayer(Component cpm)
    {
        if (!cpm) return;
        // Only the object itself changes layer; its children keep theirs.
        cpm.gameObject.layer = UI_LAYER;
    }
    #endregion

    #region 内部
    UIBase Get(string name)
    {
        uis.TryGetValue(name, out UIBase ui);
        // Turns a destroyed panel, which Unity's equality treats as null, into a real null, so the
        // as-casts and null checks of callers agree.
        return ui ? ui : null;
    }

    UIBase GetOrCreate(string name)
    {
        var ui = Get(name);
        if (ui) return ui;

        if (!cfg.createCfgs.TryGetValue(name, out CreateConfig cc))
        {
            Debug.LogError("[UIMgr] no create config for ui : " + name);
            return null;
        }
        // Path and name are joined without a separator, so path must end with '/' or be empty.
        var pfb = Resources.Load<GameObject>(cc.path + cc.name);
        if (!pfb)
        {
            Debug.LogError("[UIMgr] ui prefab not found : " + cc.path + cc.name);
            return null;
        }
        var go = Instantiate(pfb, uiRoot, false);
        // A UIBase already on the prefab is used; otherwise the configured type is added.
        ui = go.GetComponent(cc.type) as UIBase;
        if (!ui) ui = go.AddComponent(cc.type) as UIBase;
        // Cached before Init, so a lookup of this name during Init already finds the panel.
        uis[name] = ui;
        ui.Init(name, this);
        return ui;
    }

    // 淡入淡出始终盖在最上面
    void KeepFadeOnTop()
    {
        // Does nothing when the fade panel is not showing, even if it exists hidden.
        if (!showing.Contains(FADE)) return;
        var fade = Get(FADE);
        if (fade) fade.transform.SetAsLastSibling();
    }
    #endregion

    public static class Tools
    {
        public static RectTransform AddEmptyFullChild(string name, Transform parent)
        {
            var go = new GameObject(name);
            var rt = go.AddComponent<RectTransform>();
            // Takes the parent's layer, so children made under the canvas land on the UI layer.
            if (parent) go.layer = parent.gameObject.layer;
            rt.SetParent(parent, false);
            rt.localScale = Vector3.one;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.pivot = new Vector2(0.5f, 0.5f);
            // Anchors at the parent's corners plus a zero sizeDelta make the child fill the parent
            // exactly.
            rt.sizeDelta = Vector2.zero;
            rt.anchoredPosition = Vector2.zero;
            return rt;
        }

        /// 顶部通栏
        public static RectTransform AddEmptyTopChild(string name, Transform parent, float height)
        {
            var rt = AddEmptyFullChild(name, parent);
            rt.anchorMin = new Vector2(0, 1);
            rt.anchorMax = Vector2.one;
            rt.pivot = new Vector2(0.5f, 1);
            // Anchored to the top edge at full width: with height 100, it spans from the parent's
            // top down 100 units.
            rt.sizeDelta = new Vector2(0, height);
            rt.anchoredPosition = Vector2.zero;
            return rt;
        }

        /// 半透明底图 + 居中文字
        public static Text AddCenterImgText(Transform parent, int fontSize, Color color, string msg)
        {
            var img = AddEmptyFullChild("Img", parent).gameObject.AddComponent<Image>();
            img.color = new Color(0, 0, 0, 0.5f);
            // Neither the image nor the text takes raycasts, so clicks pass through to what lies
            // below.
            img.raycastTarget = false;
            var txt = AddEmptyFullChild("Txt", parent).gameObject.AddComponent<Text>();
            txt.fontSize = fontSize;
            txt.color = color;
            txt.alignment = TextAnchor.MiddleCenter;
            txt.raycastTarget = false;
            txt.text = msg;
            return txt;
        }

        // Full-size image as the first child, so it sits under the parent's content; clickable when onClick is given.
        public static Image CreateMask(Transform parent, Color color, UnityAction onClick = null)
        {
            var rt = AddEmptyFullChild("Mask", parent);
            rt.SetAsFirstSibling();
            var img = rt.gameObject.AddComponent<Image>();
            img.color = color;
            if (onClick != null)
            {
                var btn = rt.gameObject.AddComponent<Button>();
                // Only with a callback is the mask a button. Without one it still blocks raycasts,
                // since an Image is a raycast target by default.
                btn.targetGraphic = img;
                btn.onClick.AddListener(onClick);
            }
            return img;
        }

        public static Canvas CreateCanvas_Overlay(Transform parent, float width, float height)
        {
            var go = new GameObject("Canvas");
            var rt = go.AddComponent<RectTransform>();
            if (parent) rt.SetParent(parent, false);
            rt.sizeDelta = new Vector2(width, height);
            var cvs = go.AddComponent<Canvas>();
            cvs.renderMode = RenderMode.ScreenSpaceOverlay;
            var scaler = go.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(width, height);
            scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            // 0.5 blends the width and height ratios on a log scale. A 1500x1334 screen against
            // 750x1334 gives ratios 2 and 1, and a scale of 2^0.5, about 1.41.
            scaler.matchWidthOrHeight = 0.5f;
            // Without a GraphicRaycaster, the canvas's buttons receive no clicks.
            go.AddComponent<GraphicRaycaster>();
            return cvs;
        }
    }
}
