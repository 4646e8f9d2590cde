/*
 * Static helpers for Unity scenes and collections: reparenting with local transform resets,
 * recursive layer setting, reflection field copy, hierarchy paths, random picks, RectTransform
 * setup, hex color parsing, points on a circle, number formatting and list-to-dictionary grouping.
 * The GameObject and Component overloads only take .transform and forward to the Transform
 * version, where the behavior lives. The dictionary builders share private generic workers that
 * fetch items through an index delegate, so arrays and Lists use one loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;
using UnityEngine.UI;
using LitJson;
using System.Reflection;
using Object = UnityEngine.Object;

public static class Util {

    #region Parent

    public static void SetParent0(GameObject child, GameObject root) {
        SetParent0(child.transform, root.transform);
    }
    public static void SetParent0(GameObject child, Component root) {
        SetParent0(child.transform, root.transform);
    }
    public static void SetParent0(Component child, GameObject root) {
        SetParent0(child.transform, root.transform);
    }
    /// <summary>
    /// The this modifier makes this overload an extension method, so child.SetParent0(root) also
    /// works. SetParent001 does the same below.
    /// </summary>
    public static void SetParent0(this Component child, Component root) {
        SetParent0(child.transform, root.transform);
    }
    public static void SetParent0(Transform child, Transform root) {
        // SetParent keeps the world pose, and then only local position is zeroed. The child sits
        // at the root's origin but keeps its world rotation and scale.
        child.SetParent(root);
        child.localPosition = Vector3.zero;
    }

    public static void SetParent01(GameObject child, GameObject root) {
        SetParent01(child.transform, root.transform);
    }
    public static void SetParent01(GameObject child, Component root) {
        SetParent01(child.transform, root.transform);
    }
    public static void SetParent01(Component child, GameObject root) {
        SetParent01(child.transform, root.transform);
    }
    public static void SetParent01(Component child, Component root) {
        SetParent01(child.transform, root.transform);
    }
    public static void SetParent01(Transform child, Transform root) {
        child.SetParent(root);
        // Also resets local rotation. Scale is left as reparenting adjusted it.
        child.localRotation = Quaternion.identity;
        child.localPosition = Vector3.zero;
    }

    public static void SetParent001(GameObject child, GameObject root) {
        SetParent001(child.transform, root.transform);
    }
    public static void SetParent001(Component child, GameObject root) {
        SetParent001(child.transform, root.transform);
    }
    public static void SetParent001(GameObject child, Component root) {
        SetParent001(child.transform, root.transform);
    }
    public static void SetParent001(this Component child, Component root) {
        SetParent001(child.transform, root.transform);
    }
    public static void SetParent001(this Transform child, Transform root) {
        child.SetParent(root);
        child.localRotation = Quaternion.identity;
        child.localPosition = Vector3.zero;
        // Resetting scale as well makes the child take on the root's full local space.
        child.localScale = Vector3.one;
    }

    public static void DestoryAllChild(Transform tsf) {
        // Object.Destroy is deferred to the end of the frame, so childCount does not shrink inside
        // the loop and every child is reached. The children still exist until then.
        for (int i = 0; i < tsf.childCount; i++) {
            Object.Destroy(tsf.GetChild(i).gameObject);
        }
    }

    public static void SetLayerAllChild(GameObject go, int layer) {
        SetLayerAllChild(go.transform, layer);
    }
    public static void SetLayerAllChild(Component cpm, int layer) {
        SetLayerAllChild(cpm.transform, layer);
    }
    /// <summary>
    /// Works depth-first, parent before children. GetChild also returns inactive children, so the
    /// whole subtree changes.
    /// </summary>
    public static void SetLayerAllChild(Transform tsf, int layer) {
        tsf.gameObject.layer = layer;
        for (int i = 0; i < tsf.childCount; i++) {
            SetLayerAllChild(tsf.GetChild(i), layer);
        }
    }

    #endregion

    #region Copy & Clone

    /// <summary>
    /// Uses the public fields of to's runtime type, and GetFields with no flags includes static
    /// ones. Each value is read from from, so from must be that type or a subtype or GetValue
    /// throws. Values are assigned as they are, so reference fields end up shared, and properties
    /// are not copied.
    /// </summary>
    public static void Copy(object from, object to) {
        var fields = to.GetType().GetFields();
        foreach (var f in fields) {
            f.SetValue(to, f.GetValue(from));
        }
    }

    #endregion

    public static string GetFullPath(GameObject go) {
        string fullName = go.name;
        Transform parent = go.transform.parent;
        // Unity's bool conversion ends the loop at the root. Example: C under B under A gives
        // A/B/C.
        while (parent) {
            fullName = parent.gameObject.name + "/" + fullName;
            parent = parent.parent;
        }
        return fullName;
    }

    #region Class

    /// <summary>
    /// 随机数
    /// </summary>
    public static class Random {
        public static T List<T>(List<T> list) {
            // The int Range excludes its max, so the index runs from 0 to Count-1. An empty list
            // gives Range(0, 0), which returns 0, and indexing then throws.
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
        public static T List<T>(T[] list) {
            return list[UnityEngine.Random.Range(0, list.Length)];
        }
    }

    /// <summary>
    /// RectTransform
    /// </summary>
    public static class RT {

        /// <summary>
        /// The parameter pairs map to anchorMin, anchorMax, anchoredPosition, sizeDelta and pivot,
        /// in that order. The defaults put both anchors at the parent's bottom-left, with zero
        /// position and size and a top-left pivot. Example: Set(go, 0, 0, 1, 1) stretches the
        /// element to fill the parent with no inset.
        /// </summary>
        public static void Set(
            GameObject go,
            float aix = 0,
            float aiy = 0,
            float aax = 0,
            float aay = 0,
            float apx = 0,
            float apy = 0,
            float sdx = 0,
            float sdy = 0,
            float px = 0,
            float py = 1
        ) {

            // go must carry a RectTransform, or the next line fails on null.
            var rt = go.GetComponent<RectTransform>();
            rt.anchorMin = new Vector2(aix, aiy);
            rt.anchorMax = new Vector2(aax, aay);
            rt.anchoredPosition = new Vector2(apx, apy);
            rt.sizeDelta = new Vector2(sdx, sdy);
            rt.pivot = new Vector2(px, py);
        }

        public static void Set(
            Component cpm,
            float aix = 0,
            float aiy = 0,
            float aax = 0,
            float aay = 0,
            float apx = 0,
            float apy = 0,
            float sdx = 0,
            float sdy = 0,
            float px = 0,
            float py = 1
        ) {

            var rt = cpm.GetComponent<RectTransform>();
            rt.anchorMin = new Vector2(aix, aiy);
            rt.anchorMax = new Vector2(aax, aay);
            rt.anchoredPosition = new Vector2(apx, apy);
            rt.sizeDelta = new Vector2(sdx, sdy);
            rt.pivot = new Vector2(px, py);
        }

        public static void Set(
            RectTransform rt,
            float aix = 0,
            float aiy = 0,
            float aax = 0,
            float aay = 0,
            float apx = 0,
            float apy = 0,
            float sdx = 0,
            float sdy = 0,
            float px = 0,
            float py = 1
        ) {
            rt.anchorMin = new Vector2(aix, aiy);
            rt.anchorMax = new Vector2(aax, aay);
            rt.anchoredPosition = new Vector2(apx, apy);
            rt.sizeDelta = new Vector2(sdx, sdy);
            rt.pivot = new Vector2(px, py);
        }
    }

    /// <summary>
    /// 颜色
    /// </summary>
    public static class Color {

        public static UnityEngine.Color Parse(string hex) {
            // Reads three two-digit hex pairs, skipping a leading '#', and alpha is always 1.
            // Example: '#FF8000' gives (1, 128/255 ≈ 0.502, 0). Characters after the six digits
            // are ignored, and an empty or short string throws.
            if (hex[0] == '#') {
                return new UnityEngine.Color(
                    int.Parse(hex.Substring(1, 2), NumberStyles.AllowHexSpecifier) / 255f,
                    int.Parse(hex.Substring(3, 2), NumberStyles.AllowHexSpecifier) / 255f,
                    int.Parse(hex.Substring(5, 2), NumberStyles.AllowHexSpecifier) / 255f
                );
            }
            else {
                return new UnityEngine.Color(
                    int.Parse(hex.Substring(0, 2), NumberStyles.AllowHexSpecifier) / 255f,
                    int.Parse(hex.Substring(2, 2), NumberStyles.AllowHexSpecifier) / 255f,
                    int.Parse(hex.Substring(4, 2), NumberStyles.AllowHexSpecifier) / 255f
                );
            }
        }

        /// <summary>
        /// Masks out each byte of a 0xRRGGBB value. Example: 0xFF8000 gives 255, 128, 0, which
        /// becomes (1, 0.502, 0). Bits above the lowest 24 are ignored.
        /// </summary>
        public static UnityEngine.Color Parse(int hex) {

            float f = 255;
            return new UnityEngine.Color(
                ((0xFF0000 & hex) >> 16) / f,
                ((0x00FF00 & hex) >> 8) / f,
                ((0x0000FF & hex)) / f
            );
        }
    }

    /// <summary>
    /// 数学
    /// </summary>
    public static class Math {

        /// <summary>
        /// 圆 指定数量 角度计算
        /// </summary>
        public static void CircleXZ(int c, float r, Action<int, Vector3, Vector3> onC) {
            // Splits 360° into c steps and places point i at angle i*s, measured from +X toward
            // +Z, at radius r. The rotation (0, -angle, 0) turns a local +X axis to point outward.
            // Example: c = 4, r = 2, i = 1 gives about (0, 0, 2) and (0, -90, 0). With c = 0 the
            // step is infinite and the loop never runs.
            float s = 360.0f / c * Mathf.Deg2Rad;
            for (int i = 0; i < c; i++) {
                float totalRads = i * s;
                float px = Mathf.Cos(totalRads) * r;
                float pz = Mathf.Sin(totalRads) * r;
                onC(i, new Vector3(px, 0, pz), new Vector3(0, -totalRads * Mathf.Rad2Deg, 0));
            }
        }

        public static void CircleXZ(int c, float r, Action<int, Vector3> onC) {
            float s = 360.0f / c * Mathf.Deg2Rad;
            for (int i = 0; i < c; i++) {
                float totalRads = i * s;
                float px = Mathf.Cos(totalRads) * r;
                float pz = Mathf.Sin(totalRads) * r;
                onC(i, new Vector3(px, 0, pz));
            }
        }
    }

    /// <summary>
    /// 字符串
    /// </summary>
    public static class String {

        /// <summary>
        /// Convert.ToString accepts only bases 2, 8, 10 and 16 and throws for any other n.
        /// Negatives come out in two's complement with lowercase letters, for example To16X(-1) is
        /// 'ffffffff'.
        /// </summary>
        public static string To2X(int i) => Convert.ToString(i, 2);
        public static string To8X(int i) => Convert.ToString(i, 8);
        public static string To16X(int i) => Convert.ToString(i, 16);
        public static string ToNX(int i, int n) => Convert.ToString(i, n);

        /// <summary>
        /// Pads with zeros up to width b but never truncates. Example: To2X(5, 8) gives '00000101'.
        /// </summary>
        public static string To2X(int i, int b) => Convert.ToString(i, 2).PadLeft(b, '0');
        public static string To8X(int i, int b) => Convert.ToString(i, 8).PadLeft(b, '0');
        public static string To16X(int i, int b) => Convert.ToString(i, 16).PadLeft(b, '0');
        public static string ToNX(int i, int n, int b) => Convert.ToString(i, n).PadLeft(b, '0');

        public static string ToFix(float f) => string.Format("{0:F0}", f);
        /// <summary>
        /// Builds a format such as {0:F2} and uses the current culture's decimal separator.
        /// Example: ToFix(3.14159f, 2) gives '3.14'.
        /// </summary>
        public static string ToFix(float f, int p) => string.Format("{0:F" + p + "}", f);
        /// <summary>
        /// Keeps at most count characters. Cutter('abcdef', 3) gives 'abc', and a shorter string
        /// comes back unchanged.
        /// </summary>
        public static string Cutter(string s, int count) => s.Length <= count ? s : s.Substring(0, count);

        /// <summary>
        /// Concatenation turns a null element into empty text instead of throwing.
        /// </summary>
        private static string Conver<T>(T t) {
            return t + "";
        }

        /// <summary>
        /// Lists and arrays bind to the more specific overloads below. All of them join with a
        /// comma and no space.
        /// </summary>
        public static string ToString<T>(IEnumerable<T> list) => string.Join(",", list);
        public static string ToString<T>(List<T> list) => string.Join(",", list.ConvertAll(Conver<T>));
        public static string ToString<T>(T[] array) => string.Join(",", Array.ConvertAll(array, Conver<T>));

        public static string ToString<T>(List<T> list, Converter<T, string> conver) => string.Join(",", list.ConvertAll(conver));
        public static string ToString<T>(T[] array, Converter<T, string> conver) => string.Join(",", Array.ConvertAll(array, conver));
    }

    /// <summary>
    /// 列表
    /// </summary>
    public static class List {

        /// <summary>
        /// An index at or past the end returns the last item, so three items with i = 5 return
        /// list[2]. A negative index or an empty list still throws.
        /// </summary>
        public static T GetIndexOrLast<T>(List<T> list, int i) => list.Count <= i ? list[list.Count - 1] : list[i];
        public static T GetIndexOrLast<T>(T[] list, int i) => list.Length <= i ? list[list.Length - 1] : list[i];

        #region Link

        public static void Link<T>(List<T> list, List<T> list2) {
            for (int i = 0; i < list2.Count; i++) {
                list.Add(list2[i]);
            }
        }

        /// <summary>
        /// Appends the values in the dictionary's enumeration order and drops the keys.
        /// </summary>
        public static void Link<T>(List<T> list, Dictionary<string, T> dict) {
            foreach (var item in dict) {
                list.Add(item.Value);
            }
        }

        #endregion

        #region Dict

        /// <summary>
        /// Passes the matching GetItem overload and the length, so the shared worker can loop over
        /// arrays and Lists alike.
        /// </summary>
        public static Dictionary<TKey, TValue> ToDict<TKey, TValue>(TValue[] mainList, Func<TValue, TKey> onGetKey) => ToDict(mainList, onGetKey, GetItem, mainList.Length);
        public static Dictionary<TKey, TValue> ToDict<TKey, TValue>(List<TValue> mainList, Func<TValue, TKey> onGetKey) => ToDict(mainList, onGetKey, GetItem, mainList.Count);

        public static Dictionary<TKey, List<TValue>> ToDictList<TKey, TValue>(TValue[] mainList, Func<TValue, TKey> onGetKey) => ToDictList(mainList, onGetKey, GetItem, mainList.Length);
        public static Dictionary<TKey, List<TValue>> ToDictList<TKey, TValue>(List<TValue> mainList, Func<TValue, TKey> onGetKey) => ToDictList(mainList, onGetKey, GetItem, mainList.Count);

        public static Dictionary<TKey1, Dictionary<TKey2, TValue>> ToDictDict<TKey1, TKey2, TValue>(TValue[] mainList, Func<TValue, TKey1> onGetKey1, Func<TValue, TKey2> onGetKey2) => ToDictDict(mainList, onGetKey1, onGetKey2, GetItem, mainList.Length);
        public static Dictionary<TKey1, Dictionary<TKey2, TValue>> ToDictDict<TKey1, TKey2, TValue>(List<TValue> mainList, Func<TValue, TKey1> onGetKey1, Func<TValue, TKey2> onGetKey2) => ToDictDict(mainList, onGetKey1, onGetKey2, GetItem, mainList.Count);

        private static TValue GetItem<TValue>(List<TValue> list, int i) => list[i];
        private static TValue GetItem<TValue>(TValue[] list, int i) => list[i];



        private static Dictionary<TKey, TValue> ToDict<TKey, TValue, TValues>(TValues list, Func<TValue, TKey> onGetKey, Func<TValues, int, TValue> onIndex, int count) {
            Dictionary<TKey, TValue> dict = new Dictionary<TKey, TValue>();
            for (int i = 0; i < count; i++) {
                var value = onIndex(list, i);
                var key = onGetKey(value);
                // Indexer assignment lets a later item overwrite an earlier one with the same key.
                // Keys a, b, a leave a mapped to the third item. A null key throws.
                dict[key] = value;
            }
            return dict;
        }

        private static Dictionary<TKey, List<TValue>> ToDictList<TKey, TValue, TValues>(TValues list, Func<TValue, TKey> onGetKey, Func<TValues, int, TValue> onIndex, int count) {
            Dictionary<TKey, List<TValue>> dict = new Dictionary<TKey, List<TValue>>();
            for (int i = 0; i < count; i++) {
                var value = onIndex(list, i);
                var key = onGetKey(value);

                // Creates the bucket on a key's first item, and items keep their input order. Keys
                // a, b, a give a: [1st, 3rd] and b: [2nd].
                if (!dict.TryGetValue(key, out var l)) dict[key] = l = new List<TValue>();
                l.Add(value);
            }
            return dict;
        }

        private static Dictionary<TKey1, Dictionary<TKey2, TValue>> ToDictDict<TKey1, TKey2, TValue, TValues>(TValues list, Func<TValue, TKey1> onGetKey1, Func<TValue, TKey2> onGetKey2, Func<TValues, int, TValue> onIndex, int count) {
            Dictionary<TKey1, Dictionary<TKey2, TValue>> dict = new Dictionary<TKey1, Dictionary<TKey2, TValue>>();
            for (int i = 0; i < count; i++) {
                var value = onIndex(list, i);
                var key1 = onGetKey1(value);
                var key2 = onGetKey2(value);

                // Groups by key1; within a group, a repeated key2 overwrites the earlier item.
                if (!dict.TryGetValue(key1, out var l)) dict[key1] = l = new Dictionary<TKey2, TValue>();
                l[key2] = value;
            }
            return dict;
        }

        /// <summary>
        /// Same grouping as ToDictList, but for any IEnumerable, read with foreach instead of an
        /// index delegate.
        /// </summary>
        private static Dictionary<TKey, List<TValue>> SplitList<TKey, TValue>(IEnumerable<TValue> list, Func<TValue, TKey> onGetKey) {
            var dict = new Dictionary<TKey, List<TValue>>();

            foreach (var item in list) {
                var key = onGetKey(item);

                if (!dict.TryGetValue(key, out var l)) dict[key] = l = new List<TValue>();
                l.Add(item);
            }

            return dict;
        }

        #endregion
    }
    #endregion
}
