/*
 * Resolves a key to a display string and writes it into the Text on the same object. Set formats
 * through the shared table, which LoadTable reads from the JSON asset on first use, and passes any
 * arguments to string.Format as {0}, {1} and so on.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace I18n
{
    // Sits beside a Text and fills it from the string table Resources/Config/I18n.json
    // (key -> format string). An unknown key is shown as the key itself.
    [RequireComponent(typeof(Text))]
    public class I18nText : MonoBehaviour
    {
        const string TABLE_PATH = "Config/I18n";

        /// <summary>
        /// Shared by all instances and read once per run. If the asset is missing, the table stays
        /// empty and is not retried, so every key then shows as itself.
        /// </summary>
        static Dictionary<string, string> table;

        Text txt;

        public void Set(string key, params object[] args)
        {
            if (!txt) txt = GetComponent<Text>();
            txt.text = Format(key, args);
        }

        static string Format(string key, object[] args)
        {
            LoadTable();
            if (!table.TryGetValue(key, out string fmt))
            {
                Debug.LogWarning("[I18n] missing key : " + key);
                return key;
            }
            // Without arguments the entry is returned as is, so braces in it need no escaping.
            if (args == null || args.Length == 0) return fmt;
            return string.Format(fmt, args);
        }

        // 第一次用到时读表
        static void LoadTable()
        {
            if (table != null) return;
            table = new Dictionary<string, string>();
            var ta = Resources.Load<TextAsset>(TABLE_PATH);
            if (!ta)
            {
                Debug.LogError("[I18n] string table not found : " + TABLE_PATH);
                return;
            }
            var jd = JsonMapper.ToObject(ta.text);
            foreach (var key in jd.Keys)
            {
                table[key] = (string)jd[key];
            }
        }
    }
}
