/*
 * Holds SDK app keys, app ids and ad slot ids as public static fields, grouped by name prefix.
 * Reward-video slot ids are arrays, so more than one can be listed.
 */
using UnityEngine;

public static class SDKConst {

    public static string UMENG_APP_KEY = "YOUR_UMENG_APP_KEY";
    public static string BMS_APP_NAME = "fqds_Android";

    public static string CSJ_APP_ID = "YOUR_CSJ_APP_ID";
    public static string CSJ_SLOT_ID_BANNER_AD = "YOUR_CSJ_BANNER_SLOT_ID";  //第三方
    public static string CSJ_SLOT_ID_FULL_SCREEN_VIDEO_AD = "YOUR_CSJ_FULL_SCREEN_VIDEO_SLOT_ID"; //第三方
    public static string[] CSJ_SLOT_IDS_OF_REWARD_VIDEO_AD = new string[] { "YOUR_CSJ_REWARD_VIDEO_SLOT_ID" };
    	//第三方 

    public static string WDU_APP_ID = "YOUR_WDU_APP_ID";
    public static string WDU_SLOT_ID_BANNER_AD = "YOUR_WDU_BANNER_SLOT_ID";
    public static string WDU_SLOT_ID_FULL_SCREEN_VIDEO_AD = "YOUR_WDU_FULL_SCREEN_VIDEO_SLOT_ID";
    public static string[] WDU_SLOT_IDS_OF_REWARD_VIDEO_AD = new string[] { "YOUR_WDU_REWARD_VIDEO_SLOT_ID" };




    /// <summary>
    /// Runs once, before the first use of any SDKConst member, and only logs.
    /// </summary>
    static SDKConst() {
        Debug.Log("[SDKConst][FenQiuDaShi + fkbz]");
    }
}
