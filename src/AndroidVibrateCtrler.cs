/*
 * Vibrates through a native Android helper object by passing its PlayVibrate call a pattern whose
 * second slot holds the duration. A static busy flag drops any request made while an earlier one
 * is running, and a timer clears the flag after the requested time. The eight public variants map
 * onto four durations: 1000, 30, 60 or 100 ms.
 */
using UnityEngine;

public class AndroidVibrateCtrler : IVibrateCtrler
{
    private static AndroidJavaObject ajo = new AndroidJavaObject("com.unity.fg.androidsystemutils.SystemUtils");
    /// <summary>
    /// Shared by every call; only index 1 is written, so indexes 0 and 2 stay 0.
    /// </summary>
    private static long[] pattern = new long[3];
    private static bool isVibrating;
    private static void Vibrate_Unity(long ms) {
        Handheld.Vibrate();
    }
    private static void Vibrate(long ms) {
        // A request made while busy is dropped, not queued or lengthened.
        if(isVibrating) return;
        isVibrating = true;
        pattern[1] = ms;
        ajo.Call("PlayVibrate", new object[] { pattern, -1 });
        // The busy flag is cleared once the vibration has run (ms; Timer takes seconds).
        Timer.SetTimeOut(OnVibrateEnd, ms / 1000f);
    }
    private static void OnVibrateEnd() {
        isVibrating = false;
    }

    public void VibrateLong() {
        Vibrate(1000);
    }
    public void VibrateShortLight() {
        Vibrate(30);
    }
    public void VibrateShortHeavy() {
        Vibrate(60);
    }
    public void Vibrate() {
        Vibrate(100);
    }
    public void VibrateLongIG() {
        Vibrate(1000);
    }
    public void VibrateShortLightIG() {
        Vibrate(30);
    }
    public void VibrateShortHeavyIG() {
        Vibrate(60);
    }
    public void VibrateIG() {
        Vibrate(100);
    }
}
