/*
 * Static helpers over UnityEngine.Random: coin flips, random signs and magnitudes, and random
 * picks from arrays or lists that return default when the collection is null or empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomEx {
    public static bool Bool {
        get { return Random.Range(0.0f, 1.0f) > 0.5f; }
    }
    public static float Signum1 {//-1 or 1
        get { return Random.Range(0.0f, 1.0f) > 0.5f ? -1 : 1; }
    }
    public static float Signum(float value) {
        // Magnitude from [0, value], then a coin flip for the sign: Signum(2) lies in [-2, 2].
        float v = Random.Range(0.0f, value);
        if(Random.Range(0.0f, 1.0f) > 0.5f) {
            return -v;
        } else {
            return v;
        }
    }
    public static float Signum(float from, float to) {
        float v = Random.Range(from,to);
        if(Random.Range(0.0f, 1.0f) > 0.5f) {
            return -v;
        } else {
            return v;
        }
    }
    public static float Split(float value, float split) {
        // Split(10, 0.3) is Signum(3, 10): a magnitude from 3 to 10 with a random sign, so results
        // fall outside (-3, 3).
        return Signum(split * value, value);
    }
    public static T Range<T>(T[] array) {
        if(array == null) return default(T);
        if(array.Length == 0) return default(T);
        // The int overload of Random.Range excludes its max, so the index stays within 0 to
        // Length-1.
        return array[Random.Range(0, array.Length)];
    }
    public static T Range<T>(List<T> list) {
        if(list == null) return default(T);
        if(list.Count == 0) return default(T);
        return list[Random.Range(0, list.Count)];
    }
}
