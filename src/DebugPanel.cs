/*
 * Builds an on-screen debug overlay at runtime: a scrolling log text and a column of buttons in
 * the top-right corner. Awake creates the canvas once and keeps it across scene loads; later calls
 * only reactivate it and ignore their configs. Buttons are cloned from one hidden template button,
 * Close and Clear first, then one per config. Log appends to the log text, so Awake has to run
 * first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

class DebugPanel
{
    /// <summary>
    /// Pairs a button with its label and the config it runs when tapped.
    /// </summary>
    class BtnObj
    {
        public Button btn;
        public Text txt;
        BtnConfig cfg;

        public BtnObj Clone()
        {
            // The clone goes under the template's parent, keeping its world position, so the
            // layout group stacks it with the others.
            var btn = GameObject.Instantiate(this.btn);
            var tsf = btn.transform;
            tsf.SetParent(this.btn.transform.parent, true);
            return new BtnObj() { btn = btn, txt = tsf.GetChild(0).GetComponent<Text>() };
        }
        public void Set(BtnConfig cfg)
        {
            this.cfg = cfg;
            txt.text = cfg.name;
            // Each call adds one more listener, so a second Set on the same clone makes each tap
            // run the newest config twice.
            btn.onClick.AddListener(OnTap);
        }

        void OnTap()
        {
            Log("\n>>[Btn][Tap]" + cfg.name);
            // Exceptions from the callback are caught and written to the log, so a failing button
            // still logs its closing line.
            try
            {
                cfg.onTap();
            }
            catch (Exception e)
            {
                Log("[Error]" + cfg.name);
                Log(e.ToString());
            };
            Log("<<[Btn][Tap]" + cfg.name);
        }
    }
    public class BtnConfig
    {
        public string name;
        public Action onTap;

        public BtnConfig(string name, Action onTap)
        {
            this.name = name;
            this.onTap = onTap;
        }
    }

    static RectTransform root;
    static Text logTxt;
    static BtnObj baseBO;

    public static void Awake(params BtnConfig[] cfgs)
    {
        // Unity's implicit bool check on the RectTransform: true once the panel exists and has not
        // been destroyed.
        if (root)
        {
            root.gameObject.SetActive(true);
            return;
        }
        var cvs = UIMgr.Tools.CreateCanvas_Overlay(null, 750, 1334);
        root = cvs.GetComponent<RectTransform>();
        cvs.gameObject.name = "DebugPanel";
        GameObject.DontDestroyOnLoad(cvs);
        // A high sorting order puts this overlay above canvases with lower orders.
        cvs.sortingOrder = 999;
        logTxt = CreateLogPanel(root);
        baseBO = CreateBtnPanel(root);
        baseBO.Clone().Set(new BtnConfig("Close", Close));
        baseBO.Clone().Set(new BtnConfig("Clear", Clear));
        for (int i = 0; i < cfgs.Length; i++)
            baseBO.Clone().Set(cfgs[i]);
        // The template stays hidden; only its clones are visible.
        baseBO.btn.gameObject.SetActive(false);
    }

    static Text CreateLogPanel(RectTransform root)
    {
        var sv = UIMgr.Tools.AddEmptyFullChild("sv", root);
        Util.RT.Set(sv, 0, 0, 1, 1, -100, 0, -200, 0, 0.5f, 0.5f);
        var scrollRect = sv.gameObject.AddComponent<ScrollRect>();
        scrollRect.horizontal = false;
        scrollRect.vertical = true;
        var viewport = UIMgr.Tools.AddEmptyFullChild("vp", sv);
        scrollRect.viewport = viewport;
        // The mask clips the log to the viewport, and the half-transparent image gives the mask
        // its shape.
        viewport.gameObject.AddComponent<Mask>();
        var image = viewport.gameObject.AddComponent<Image>();
        image.color = new Color(1, 1, 1, 0.5f);
        var content = UIMgr.Tools.AddEmptyFullChild("ct", viewport);
        Util.RT.Set(content, 0, 1, 1, 1,
            20, 20,
            0,0,
            0, 1);
        scrollRect.content = content;
        content.gameObject.AddComponent<VerticalLayoutGroup>();
        // The content and the text both fit their preferred height, so the content grows with the
        // log and the scroll view can scroll it.
        var csf = content.gameObject.AddComponent<ContentSizeFitter>();
        csf.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        var txt = UIMgr.Tools.AddEmptyFullChild("txt", content);
        var text = txt.gameObject.AddComponent<Text>();
        text.font = Font.CreateDynamicFontFromOSFont("Arial", 30);
        text.fontSize = 30;
        var csf2 = txt.gameObject.AddComponent<ContentSizeFitter>();
        csf2.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        return text;
    }

    static BtnObj CreateBtnPanel(RectTransform root)
    {
        var sv = UIMgr.Tools.AddEmptyFullChild("btns", root);
        Util.RT.Set(sv, 1, 1, 1, 1, 0, 0, 0, 0, 1, 1);
        var vg = sv.gameObject.AddComponent<VerticalLayoutGroup>();
        // With child control off, buttons keep the 200 by 100 size set in CreateBtn.
        vg.childControlHeight = false;
        vg.childControlWidth = false;
        vg.childAlignment = TextAnchor.UpperRight;
        return CreateBtn(sv);
    }

    static BtnObj CreateBtn(RectTransform root)
    {
        var btn = UIMgr.Tools.AddEmptyFullChild("btn", root);
        btn.sizeDelta = new Vector2(200, 100);
        btn.gameObject.AddComponent<Image>();
        var button = btn.gameObject.AddComponent<Button>();
        var text = UIMgr.Tools.AddEmptyFullChild("txt", btn).gameObject.AddComponent<Text>();
        text.color= new Color(1, 1, 1);
        text.alignment = TextAnchor.MiddleCenter;
        text.font = Font.CreateDynamicFontFromOSFont("Arial", 30);
        text.fontSize = 30;
        return new BtnObj() { btn = button, txt = text };
    }

    static void Close()
    {
        root.gameObject.SetActive(false);
    }
    static void Clear()
    {
        logTxt.text = "";
    }
    public static void Log(string s)
    {
        logTxt.text += s + "\n";
    }

    static void ListenLog()
    {
        Application.logMessageReceived += OnLog;
    }

    static void OnLog(string condition, string stackTrace, LogType type)
    {
    }
}
