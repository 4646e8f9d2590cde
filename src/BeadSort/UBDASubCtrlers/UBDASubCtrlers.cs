/*
 * Forwards analytics messages from Sender to two backends. BMSCtrler formats each message as a
 * JSON record, buffers it in a shared StringBuilder and posts the array with retries. It also
 * flushes when the app is hidden or killed, and it can stop listening when the launch config says
 * so. UMCtrler turns each message into an event with one parameter, and both controllers subscribe
 * in their constructors.
 */
using System;
using LitJson;
using UBDA;
using UnityEngine;


namespace BeadSort.UBDASubCtrlers
{
public class BMSCtrler
{
    [Serializable]
    private class BmsLaunchConfigVersion
    {
        public string version;
        public BmsLaunchJO config;
    }
    private class BmsRsp<T>
    {
        public int code;
        public string msg;
        public T data;
    }
    public BMSCtrler(string uid, string version)
    {
        #region 每次调用SDK传递用
        // Prefix for per-event GET logging; the event text is appended after "event=".
        sb.Append(baseUrl).Append(USER_BEHAVIOR_LOG)
        .Append("?app_name=")
        .Append(app_name)
        .Append("&open_id=")
        .Append(uid)
        .Append("&platform_name=android")
        .Append("&event=");

        fullUrl_ubl = sb.ToString();
        sb.Clear();
        #endregion
        
        #region 批量传递用
        sb.Append(baseUrl).Append(SAVE_OP_DATA);
        fullUrl_sod = sb.ToString();
        sb.Clear();
        
        // Form body head for batched posts; the JSON array follows "d_data=".
        sb.Append("app_name=")
        .Append(app_name)
        .Append("&version=")
        .Append(version)
        .Append("&open_id=")
        .Append(uid)
        .Append("&platform_name=android")
        .Append("&d_data=");
        postHead_sod = sb.ToString();
        sb.Clear();
        // From here on, sb always starts with "[" between sends, so records can be appended
        // straight after it.
        sb.Append("[");
        #endregion
        
        Listen(true);
    }
    private void Listen(bool isOn)
    {
        Sender.Listen(isOn, OnEvent_SOD);
        FrameworkFacade<GameMgr>.Instance.ec.Listen(isOn, GameMgr.LifeCycleEvent.OnAppHide, SendAllCacheingEvent);
        FrameworkFacade<GameMgr>.Instance.ec.Listen(isOn, GameMgr.LifeCycleEvent.OnAppKill, SendAllCacheingEvent);
    }
    private void SendAllCacheingEvent(object arg)
    {
        // App hide and kill flush with isAsync false, which takes the PostSyncRq path.
        SendAllCacheingEvent(false);
    }
    
    private void OnEvent_UBL(Msg msg)
    {
        HTTP.Get($"{fullUrl_ubl}{msg.lv1c}_{msg.lv2c}_{msg.lv3c}");
    }
    private void OnEvent_SOD(Msg msg)
    {
        // A comma goes before every record except the first in the batch.
        if (cacheCount > 0)
        {
            sb.Append(",");
        }
        
        // Each record reads like {"act":"a_b_c","wds":"x_y_z","t":seconds}, built from the e and c
        // fields of the three levels.
        sb.Append("{\"act\":\"");
        sb.Append(msg.lv1e); sb.Append("_");
        sb.Append(msg.lv2e); sb.Append("_");
        sb.Append(msg.lv3e);
        
        sb.Append("\",\"wds\":\"");
        sb.Append(msg.lv1c); sb.Append("_");
        sb.Append(msg.lv2c); sb.Append("_");
        sb.Append(msg.lv3c);

        sb.Append("\",\"t\":");
        sb.Append(Timestamp.Second);

        sb.Append("}");
        
        
        cacheCount++;
        // With a limit of 1, the first record already reaches it, so every message is posted at
        // once.
        if (cacheCount < MAX_CACHE_COUNT)
        {
            return;
        }
        
        SendAllCacheingEvent(true);
    }
    
    
    private const string platformCode = "android";
    private const string bmsVersion = "Default";
    
    private string fullUrl_ubl;
    private string fullUrl_sod;
    
    private int cacheCount;
    private string postHead_sod;
    /// <summary>
    /// <=这么大的数据量换成流量费只要1厘,不研究了,@BMS后台最大值是5个,设定的100没意义
    /// </summary>
    private const int MAX_CACHE_COUNT = 1;
    private System.Text.StringBuilder sb = new System.Text.StringBuilder();

    private void SendAllCacheingEvent(bool isAsync)
    {
        if (cacheCount == 0)
        {
            return;
        }
        
        // Closes the array and takes the body, then resets the buffer to "[" and the count to 0
        // before sending.
        sb.Append("]");//补齐json阵列符号
        var postData = $"{ postHead_sod }{ sb.ToString() }";
        cacheCount = 0;
        sb.Clear();
        sb.Append("[");
        
        SendToNet(fullUrl_sod, postData, isAsync);
    }

    private async void SendToNet(string url, string data, bool isAsync)
    {
        int tryCount = 1;
        // Up to 5 tries. A response containing "code":0 counts as success, and a thrown exception
        // leaves rsl empty, so the loop tries again.
        while (tryCount <= 5)
        {
            string rsl = "";
            try
            {
                rsl = await (isAsync ? HTTP.Post(url, data) : HTTP.PostSyncRq(url, data));
            }
            catch (Exception e)
            {
            }
            if (rsl.Contains(@"""code"":0"))
                break;
            tryCount++;
        }
    }

    private static string app_name = SDKConst.BMS_APP_NAME;

    private async void GetLaunchConfig()
    {
        string rsp = await HTTP.Get($"{baseUrl}{LAUNCH_CONFIG}?app_name={app_name}&version={bmsVersion}");
        try
        {
            // 所有版本配置表(自己更新的包及以前的都有)
            BmsRsp<BmsLaunchConfigVersion[]> cfgs = JsonUtility.FromJson<BmsRsp<BmsLaunchConfigVersion[]>>(rsp);
            // 取出本版本对应BMS配置表
            BmsLaunchConfigVersion cfg = Array.Find(cfgs.data, v => v.version == VERSION);
                            
            // 取不到数据则为以后上的版本, 不作BMS关闭处理
            if (cfg == null)
            {
                return;
            }

            // Publishes the config to game data before deciding whether to stop listening.
            FrameworkFacade<GameMgr>.Instance.data.bmsLaunchConfig.Value = cfg.config;
                            
            // 字段1为关闭配置, 则停止数据监听(即停止数据上报)
            if (cfg.config.bmsPlayerLog != 1)
            {
                Listen(false);
            }
        }
        catch (Exception e)
        {
        }
    }
    
    
    public static string baseUrl = "https://game.backend.example";
    private const string baseUrl_debug = "https://t3game.backend.example";
    
    private const string USER_BEHAVIOR_LOG = "/statistics/user_behavior_log";
    private const string SAVE_OP_DATA = "/common/user_op/save_op_data";
    private const string LAUNCH_CONFIG = "/common/config/info";
    
    private const string VERSION = "1.0.0";
}

public class UMCtrler
{
    public UMCtrler()
    {
        Umeng.Analytics.SetLogEncryptEnabled(true);
        Umeng.Analytics.StartWithAppKeyAndChannelId(SDKConst.UMENG_APP_KEY, "Android");
        Umeng.Analytics.SetLogEnabled(false);
        
        Listen(true);
    }
    private void Listen(bool isOn)
    {
        Sender.Listen(isOn, SendUMengMsg);
    }
    private void SendUMengMsg(Msg msg)
    {
        // Each event carries one parameter, lv2e mapped to lv3c, under the event name lv1e; the
        // shared dictionary is cleared after each send.
        evDict[msg.lv2e] = msg.lv3c;
        Umeng.Analytics.Event(msg.lv1e, evDict);
        evDict.Clear();
    }

    private System.Collections.Generic.Dictionary<string, string> evDict = new System.Collections.Generic.Dictionary<string, string>();
}
}
