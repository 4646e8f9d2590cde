/// <summary>
/// Serializable holder of public integer settings whose initializers supply the default values.
/// </summary>
[System.Serializable]
public class BmsLaunchJO {

    public int bmsPlayerLog = 0;
    public int cheatSys = 0;

    public int inScreenAD_Time = 30;
    public int inScreenAD_NbTime = 5;       // None -> Banner
    public int inScreenAD_OgTime = 1;       // 屏幕点击增加时间
}
