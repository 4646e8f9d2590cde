/*
 * Tween helpers built on DOTween, plus a logger that prints an AnimationCurve as C# source.
 */
using DG.Tweening;
using UnityEngine;

public class TweenLib
{
    /// <summary>
    /// Used as the ease for Breath: the curve dips to -0.5 at a quarter, rises to 0.5 at three
    /// quarters and ends at 0, so each loop ends at the starting scale.
    /// </summary>
    private static AnimationCurve BreathAC = new AnimationCurve(
        new Keyframe(0, 0, -2, -2, 0.3333333f, 0.3333333f) { tangentMode = 34, weightedMode = WeightedMode.Both },
        new Keyframe(0.25f, -0.5f, 0, 0, 0.3333333f, 0.3333333f) { tangentMode = 0, weightedMode = WeightedMode.None },
        new Keyframe(0.75f, 0.5f, 0, 0, 0.3333333f, 0.3333333f) { tangentMode = 0, weightedMode = WeightedMode.None },
        new Keyframe(1, 0, -2, -2, 0.3333333f, 0) { tangentMode = 34, weightedMode = WeightedMode.None });    

    public static Tween Breath(Transform tsf, float value, float time)
    {
        tsf.localScale = Vector3.one;
        // Example: value 1.2 moves the scale 1 → 0.9 → 1.1 → 1 on each loop, forever, so the
        // caller has to kill the returned tween.
        return tsf
            .DOScale(Vector3.one * value, time)
            .SetEase(BreathAC)
            .SetLoops(-1);
    }
  
    public static void LogAnimationCurve(AnimationCurve ac)
    {
        string s = "new AnimationCurve(";
        for (int i = 0; i < ac.keys.Length; i++)
        {
            var keyframe = ac.keys[i];
            // Doubled braces print literal braces, giving text in the same form as the BreathAC
            // declaration.
            s += string.Format("\n    new Keyframe({0}f, {1}f, {2}f, {3}f, {4}f, {5}f) {{ tangentMode = {6}, weightedMode = WeightedMode.{7} }},",
            keyframe.time, keyframe.value, keyframe.inTangent, keyframe.outTangent, keyframe.inWeight, keyframe.outWeight, keyframe.tangentMode, keyframe.weightedMode);
        }
        s += "\n);";
        Debug.Log(s);
    }
}
