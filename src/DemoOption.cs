/*
 * Turns the public fields of a config object into an immediate-mode GUI editor that an Option
 * button toggles. Start reflects over T's fields, recursing into [Serializable] class fields, and
 * records one row per editable field with a label rect and a control rect laid out by a VGrid.
 * OnGUI reads each field through reflection every frame and writes edited values straight back
 * into the config object. Restart stores the config in the static gConfig and reloads the active
 * scene, so the next instance starts from the edited values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;
using System.Reflection;

public class DemoOption<T> : MonoBehaviour where T : DemoOption<T>.ConfigBase, new()
{
    /// <summary>
    /// Type full names compared against FieldType.FullName; Label, Button and Box are not field
    /// types but item kinds for rows with no bound field.
    /// </summary>
    protected class FullTypeFlags
    {
        public const string Int = "System.Int32";
        public const string Float = "System.Single";
        public const string String = "System.String";
        public const string Bool = "System.Boolean";
        public const string Vector3 = "UnityEngine.Vector3";
        public const string Vector2 = "UnityEngine.Vector2";
        public const string Color = "UnityEngine.Color";

        //extra
        public const string Label = "UnityEngine.GUI.Label";
        public const string Button = "UnityEngine.GUI.Button";
        public const string Box = "UnityEngine.GUI.Box";
    }

    protected class GUIData
    {
        public string name;
        public Rect rect;
    }

    protected class GUIItemData : GUIData
    {
        public string typeFullName;
        public float max;
        public float min;
        public bool skip;
        public FieldInfo fi;
        public object obj;
        public Rect cpmRect;
    }

    /// <summary>
    /// Row-and-column layout measured in fractions of a width: h is the row height, sw the gap
    /// between columns, sh the gap between rows, and x, y the margin; ws[n] is the width of one
    /// cell when a row is split into n cells.
    /// </summary>
    [Serializable]
    protected class VGrid
    {
        public float[] ws;
        public float x, y, h, sw, sh;
        public int line;

        /// <param name="wph">屏幕等分数，等分高宽值</param>
        /// <param name="wps">屏幕等分数，等分默认控件间距值</param>
        /// <param name="column">列数</param>
        /// <param name="totleWidth">计算宽度</param>
        public VGrid(int wph, int wps, int column = 3, int totleWidth = -1)
        {
            if (totleWidth <= 0)
                totleWidth = Screen.width;
            if (column < 2)
                column = 2;
            h = (float)totleWidth / wph;
            sw = (float)totleWidth / wps;
            sh = h * 0.5f;
            x = y = h;
            ws = new float[column + 1];
            ws[1] = totleWidth - x * 2;
            // Each cell width leaves n - 1 gaps. Example: width 1000, wph 20, wps 20, column 4
            // gives h = sw = 50, ws[1] = 900, ws[2] = 425, ws[3] ≈ 266.7, ws[4] = 187.5.
            for (int i = 2; i < ws.Length; i++)
                ws[i] = (ws[1] - sw * (i - 1)) / i;
        }
        public Rect GetRect(int column, int xOfs, int yOfs)
        {
            return new Rect(
                GetWidth(column, xOfs),
                GetHeight(yOfs),
                ws[column], h);
        }
        public float GetWidth(int column, int xOfs)
        {
            // Example with the numbers above: column 2, xOfs 1 gives (425 + 50) * 1 + 50 = 525.
            return (ws[column] + sw) * xOfs + x;
        }
        public float GetHeight(int yOfs)
        {
            return (h + sh) * yOfs + y;
        }

        public Rect GetRect(int column, int xOfs, bool newLine)
        {
            if (newLine)
                line++;
            return GetRect(column, xOfs, line);
        }
    }

    [Serializable]
    public class ConfigBase
    {
    }

    public static T gConfig;
    /// <summary>
    /// Field initializer: an instance created after Restart edits the same config object kept in
    /// the static gConfig.
    /// </summary>
    protected T c = gConfig != null ? gConfig : new T();
    protected int fontSize;
    protected GUIData optBtn, resetBtn;
    protected bool show;
    protected List<GUIItemData> datas = new List<GUIItemData>();

    protected virtual int widthPreSpace
    {
        get { return 9; }
    }

    protected virtual bool useSlider
    {
        get { return true; }
    }

    protected virtual void Start()
    {
        Init();
        LogDatas();
    }

    protected virtual void Init()
    {
        var grid = new VGrid(20, 20, 4);
        fontSize = (int)(grid.h * 0.7f);
        //左上角
        optBtn = new GUIData() { name = "Option", rect = grid.GetRect(4, 0, 0) };
        resetBtn = new GUIData() { name = "Restart", rect = grid.GetRect(4, 1, 0) };
        mask = new Rect();
        ParseFields(typeof(T).GetFields(), grid, c);
        if (datas.Count == 0) return;
        //控件可用高度
        var rh = Screen.height - grid.y;
        //位置遮罩
        mask.y = datas[0].rect.y - grid.sh * 0.5f;
        mask.width = Screen.width;
        mask.height = rh - mask.y + grid.sh;
        //超出屏幕，使用SrcollView
        if (datas[datas.Count - 1].rect.y + datas[datas.Count - 1].rect.height > rh)
        {
            useSv = true;
            Debug.Log("[useSv]" + (datas[datas.Count - 1].rect.y + datas[datas.Count - 1].rect.height) + " / " + rh);
            var lOfs = grid.y * 2;
            for (int i = 0; i < datas.Count; i++)
            {
                var d = datas[i];
                d.rect.x -= grid.x;
                d.rect.y -= lOfs;
                d.cpmRect.x -= grid.x;
                d.cpmRect.y -= lOfs;
            }
            svShow = grid.GetRect(1, 0, 1);
            svShow.height = Screen.height - svShow.y - grid.y;
            svShow.width += grid.x;
            // The content height becomes the bottom edge of the row before grid.line, and the rect
            // is then moved to the origin because scroll content uses local coordinates.
            svCnt = grid.GetRect(1, 0, grid.line - 1);
            svCnt.height += svCnt.y;
            svCnt.x = 0;
            svCnt.y = 0;
        }
    }

    private void LogDatas()
    {
        for (int i = 0; i < datas.Count; i++)
        {
            var d = datas[i];
            Debug.Log(i + ":" + d.name + "/" + d.typeFullName);
        }
    }

    protected void ParseFields(FieldInfo[] fis, VGrid vg, object obj)
    {
        Debug.Log("[ParseFields]" + fis.Length);
        for (int i = 0; i < fis.Length; i++)
        {
            var fi = fis[i];
            // Strings are classes too, so they are excluded here and handled as plain fields.
            if (fi.FieldType.IsClass && fi.FieldType.FullName != FullTypeFlags.String)
            {
                Debug.Log("[IsClass]" + fi.FieldType.FullName);
                // Only [Serializable] class fields get a header row and are recursed into, with
                // the nested object as the target for their rows; other class fields produce
                // nothing.
                if (fi.FieldType.GetCustomAttribute(typeof(SerializableAttribute)) != null)
                {
                    var gid = new GUIItemData() { typeFullName = FullTypeFlags.Label, rect = vg.GetRect(1, 0, true) };
                    var at = fi.GetCustomAttribute(typeof(HeaderAttribute));
                    gid.name = "  [" + (at == null ? fi.Name : (at as HeaderAttribute).header) + "]";
                    datas.Add(gid);
                    ParseFields(fi.FieldType.GetFields(), vg, fi.GetValue(obj));
                }
            }
            else
                ParseField(fi, vg, obj);
        }
    }

    protected void ParseField(FieldInfo fi, VGrid vg, object obj)
    {
        Debug.Log("[ParseField]" + fi.FieldType.FullName);
        GUIItemData gid;
        switch (fi.FieldType.FullName)
        {
            case FullTypeFlags.String:
            case FullTypeFlags.Bool:
                gid = new GUIItemData();
                break;
            case FullTypeFlags.Int:
            case FullTypeFlags.Float:
                var r = fi.GetCustomAttribute(typeof(RangeAttribute));
                // Numbers without [Range] are skipped, since the slider needs both ends.
                if (r == null) return;
                gid = new GUIItemData();
                gid.max = (r as RangeAttribute).max;
                gid.min = (r as RangeAttribute).min;
                break;
            default:
                return;
        }
        gid.typeFullName = fi.FieldType.FullName;
        gid.obj = obj;
        gid.fi = fi;
        var at = fi.GetCustomAttribute(typeof(HeaderAttribute));
        gid.name = at == null ? fi.Name : (at as HeaderAttribute).header;
        // The label takes the left half of a new row and the control the right half of the same
        // row.
        gid.rect = vg.GetRect(2, 0, true);
        gid.cpmRect = vg.GetRect(2, 1, false);
        datas.Add(gid);
    }

    protected virtual void OnGUI()
    {
        GUI.skin.button.fontSize = fontSize;
        // Option always shows; the rest is drawn only while show is set.
        if (DrawButton(optBtn)) show = !show;
        if (!show) return;
        GUI.skin.label.fontSize = fontSize;
        // The box is drawn first so it sits behind the rows.
        GUI.Box(mask, "");
        if (useSv)
            svPos = GUI.BeginScrollView(svShow, svPos, svCnt, false, false);
        for (int i = 0; i < datas.Count; i++)
            DrawItem(datas[i]);
        if (useSv)
            GUI.EndScrollView();
        // Restart is drawn outside the scroll view, so it stays fixed at the top.
        if (DrawButton(resetBtn)) Restart(c);
    }

    bool useSv;
    Vector2 svPos;
    Rect svShow, svCnt;
    Rect mask;

    protected void DrawItem(GUIItemData data)
    {
        string txt;
        switch (data.typeFullName)
        {
            case FullTypeFlags.String:
                GUI.skin.textField.fontSize = fontSize;
                data.fi.SetValue(data.obj, GUI.TextField(data.cpmRect, (string)data.fi.GetValue(data.obj)));
                txt = data.name;
                break;
            case FullTypeFlags.Bool:
                data.fi.SetValue(data.obj, GUI.Toggle(data.cpmRect, (bool)data.fi.GetValue(data.obj), ""));
                txt = data.name;
                break;
            case FullTypeFlags.Int:
                var _i = (int)data.fi.GetValue(data.obj);
                // The slider returns a float; casting truncates it, and the field is written only
                // when the value changed.
                var i = (int)GUI.HorizontalSlider(data.cpmRect, _i, data.min, data.max);
                if (_i != i)
                    data.fi.SetValue(data.obj, i);
                txt = data.name + " : " + i;
                break;
            case FullTypeFlags.Float:
                var _f = (float)data.fi.GetValue(data.obj);
                var f = GUI.HorizontalSlider(data.cpmRect, _f, data.min, data.max);
                if (_f != f)
                    data.fi.SetValue(data.obj, f);
                txt = data.name + " : " + f.ToString("f2");
                break;
            //extra
            case FullTypeFlags.Label:
                txt = data.name;
                break;
            case FullTypeFlags.Box:
                DrawBox(data);
                return;
            default:
                return;
        }
        GUI.Label(data.rect, txt);
    }

    protected bool DrawButton(GUIData data)
    {
        return GUI.Button(data.rect, data.name);
    }

    protected void DrawBox(GUIItemData data)
    {
        GUI.Box(data.rect, data.name);
        GUI.Box(data.cpmRect, data.name);
    }

    protected virtual void Restart(T c)
    {
        // gConfig is static, so it survives the scene reload that follows.
        gConfig = c;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
