/*
 * Base for UI screens driven by a manager through Init, Show, Hide and Delete. Each of these runs
 * three overridable steps in order: a pre hook, a listener toggle and the main hook. Each step is
 * wrapped so an exception is logged and the remaining steps still run, and then uiState is
 * recorded. Listener registration is paired: ListenOnInitDelete is turned on in Init and off in
 * Delete, and ListenOnShowHide is on in Show and off in Hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIBase : MonoBehaviour {
    public enum UIState
    {
        Show    =  0,
        Hide    =  1,
        Delete  =  2,
    }

    protected UIMgr             mgr;
    protected RectTransform     rectTransform;

    #region UI信息
    public UIState              uiState { get; private set; }
    public string               uiName { get; private set; }
    /// <summary>
    /// Overridable flags, each false by default; nothing in this class reads them.
    /// </summary>
    public virtual bool         destoryOnHide { get { return false; } }
    public virtual bool         useAsyncShow { get { return false; } }     //是否异步显示
    public virtual bool         useAsyncHide { get { return false; } }     //是否异步隐藏
    #endregion


    #region UI切换前执行的内容
    public virtual void Init(UIMgr mgr)
    {
        Init("NoName", mgr);
    }


    public virtual void Init(string uiName, UIMgr mgr)
    {
        this.mgr = mgr;
        this.uiName = uiName;
        rectTransform = GetComponent<RectTransform>();
        // The codes give the stage in the hundreds and the step in the units.
        Try(OnPreInit, 101);
        Try(ListenOnInitDelete, true, 102);
        Try(OnInit, 103);
    }

    public virtual void Show(UISwitchEvent e)
    {
        Try(OnPreShow, e, 201);
        Try(ListenOnShowHide, true, 202);
        Try(OnShow, e, 203);
        // Set after all three steps, even if one of them threw.
        uiState = UIState.Show;
    }

    public virtual void Hide(UISwitchEvent e)
    {
        Try(OnPreHide, e, 301);
        Try(ListenOnShowHide,  false, 302);
        Try(OnHide, e, 303);
        uiState = UIState.Hide;
    }

    public virtual void Delete()
    {
        Try(OnPreDelete, 401);
        Try(ListenOnInitDelete, false, 402);
        Try(OnDelete, 403);
        uiState = UIState.Delete;
    }
    #endregion

    #region 各个阶段执行的内容,已经被Try包装
    protected virtual void OnPreInit()
    {

    }

    protected virtual void OnInit()
    {

    }

    protected virtual void OnPreShow(UISwitchEvent e)
    {

    }

    protected virtual void OnShow(UISwitchEvent e)
    {

    }

    protected virtual void OnPreHide(UISwitchEvent e)
    {

    }

    protected virtual void OnHide(UISwitchEvent e)
    {

    }

    protected virtual void OnPreDelete()
    {

    }

    protected virtual void OnDelete()
    {

    }
    #endregion

    #region SHOW or HIDE时监听的内容
    protected virtual void ListenOnShowHide(bool isOn)
    {
    }

    protected virtual void ListenOnInitDelete(bool isOn)
    {
    }
    #endregion


    #region 异常处理
    /// <summary>
    /// The three Try overloads differ only in the argument passed to the step. Caught exceptions
    /// are logged and not rethrown.
    /// </summary>
    void Try(Action action, int errCode)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            LogError(errCode, e);
        }
    }

    void Try(Action<bool> action, bool arg, int errCode)
    {
        try
        {
            action(arg);
        }
        catch (Exception e)
        {
            LogError(errCode, e);
        }
    }

    void Try(Action<UISwitchEvent> action, UISwitchEvent arg, int errCode)
    {
        try
        {
            action(arg);
        }
        catch (Exception e)
        {
            LogError(errCode, e);
        }
    }

    void LogError(int errCode, Exception e)
    {
        Console.Error(e);
    }
    #endregion

    #region 工具方法
    protected void ShowEditorInfo(string msg)
    {
        // Adds a child named EditorInfo under this object through UIMgr.Tools and puts msg on it
        // in red.
        UIMgr.Tools.AddCenterImgText(UIMgr.Tools.AddEmptyTopChild("EditorInfo", transform, 30), 20, Color.red, msg);        
    }
    #endregion
}
