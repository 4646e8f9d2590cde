/*
 * Thin helpers over Unity's Resources.Load and Instantiate, plus protected batch loaders for
 * subclasses. Each batch loader maps every config item to a name with the given delegate, loads
 * path plus name, and stores the results in an array, list or dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MgrBase
{
    public class ResMgr 
    {
        #region 接口重载1
        /// <summary>
        /// Replaces rsls with a new array whose order follows args; path is joined with no
        /// separator, so "UI/" and "Icon" load "UI/Icon".
        /// </summary>
        protected void Load<TCfg, TRes>(ref TRes[] rsls, IEnumerable<TCfg> args, string path, System.Func<TCfg, string> getName) where TRes : Object
        {
            List<TRes> _rsls = new List<TRes>();
            foreach(var _arg in args)
            {
                string _name = getName(_arg);
                _rsls.Add(Load<TRes>(path + _name));
            }
            rsls = _rsls.ToArray();
        }
        /// <summary>
        /// Appends to an existing list and only creates one when it is null; assets that are not
        /// found are added as null entries.
        /// </summary>
        protected void Load<TCfg, TRes>(ref List<TRes> rsls, IEnumerable<TCfg> args, string path, System.Func<TCfg, string> getName) where TRes : Object
        {
            if (rsls == null)
            {
                rsls = new List<TRes>();
            }
            foreach (var _arg in args)
            {
                string _name = getName(_arg);
                rsls.Add(Load<TRes>(path + _name));
            }
        }
        /// <summary>
        /// Keys are the names; a repeated name overwrites the earlier entry instead of throwing.
        /// </summary>
        protected void Load<TCfg, TRes>(ref Dictionary<string, TRes> rsls, IEnumerable<TCfg> args, string path, System.Func<TCfg, string> getName) where TRes : Object
        {
            if (rsls == null)
            {
                rsls = new Dictionary<string, TRes>();
            }
            foreach (var _arg in args)
            {
                string _name = getName(_arg);
                rsls[_name] = Load<TRes>(path + _name);
            }
        }
        /// <summary>
        /// Like the overload above, but the key and the load name come from separate delegates, so
        /// two items sharing a key keep the last one loaded.
        /// </summary>
        protected void Load<TCfg, TRes>(ref Dictionary<string, TRes> rsls, IEnumerable<TCfg> args, string path, System.Func<TCfg, string> getKey, System.Func<TCfg, string> getName) where TRes : Object
        {
            if (rsls == null)
            {
                rsls = new Dictionary<string, TRes>();
            }
            foreach (var _arg in args)
            {
                string _key = getKey(_arg);
                string _name = getName(_arg);
                rsls[_key] = Load<TRes>(path + _name);
            }
        }
        #endregion


        #region 接口重载2
        public T Load<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }
        public GameObject Load(string path)
        {
            return Resources.Load<GameObject>(path);
        }
        public GameObject Instan(GameObject pfb)
        {
            return GameObject.Instantiate(pfb);
        }
        public T Instan<T> (GameObject pfb) where T : Component
        {
            return GameObject.Instantiate(pfb).GetComponent<T>();
        }
        public GameObject LoadInstan(string path)
        {
            // If nothing is found at path, Instantiate receives null and Unity throws.
            return GameObject.Instantiate(Resources.Load<GameObject>(path));
        }
        public T LoadInsCpm<T>(string path) where T : Component
        {
            return LoadInstan(path).GetComponent<T>();
        }

        #endregion

    }
}
