// Stand-in for Unity's player loop: lifecycle calls, coroutines, destroy queue, scenes, and the host's frame driver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    // 宿主（example 或测试）驱动帧循环
    public static class EngineHost
    {
        public static event Action OnReset;
        public static readonly Dictionary<string, string> scenes = new Dictionary<string, string>();

        public static void RegisterScene(string name, string file) { scenes[name] = file; }
        public static void Step(float dt = 1f / 30) { Engine.Step(dt); }
        // 按下一个 IMGUI 按钮：之后第一个以该文字绘制的 GUI.Button 返回 true 一次
        public static void PressGUIButton(string text) { GUI.presses.Add(text); }
        public static void Run(float seconds, float dt = 1f / 30)
        {
            int n = Mathf.CeilToInt(seconds / dt - 0.001f);
            for (int i = 0; i < n; i++) Engine.Step(dt);
        }
        // keepPrefs: 模拟重启（存档保留）
        public static void Reset(bool keepPrefs = false)
        {
            Engine.ResetAll();
            if (!keepPrefs) PlayerPrefs.DeleteAll();
            OnReset?.Invoke();
        }
        public static string Dump()
        {
            var sb = new StringBuilder();
            foreach (var r in Engine.roots.ToList()) Dump(r, 0, sb);
            return sb.ToString();
        }
        static void Dump(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeSelf || go.hideFlags == HideFlags.HideAndDontSave) return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (var c in go.comps)
            {
                var p = c.GetType().GetProperty("text", typeof(string));
                if (p != null && c.GetType().Namespace == "UnityEngine.UI") sb.Append("  \"").Append(p.GetValue(c)).Append('"');
            }
            sb.AppendLine();
            foreach (var ch in go.tf.children.ToList()) Dump(ch.go, depth + 1, sb);
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static string pendingScene;
        internal static string activeScene = "";

        // ================ 世界 ================
        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        internal static int RootIndex(GameObject go) { return roots.IndexOf(go); }

        internal static void Walk(GameObject go, Func<GameObject, bool> enter, Action<GameObject> visit)
        {
            if (go.destroyed || !enter(go)) return;
            visit(go);
            foreach (var c in go.tf.children.ToList()) Walk(c.go, enter, visit);
        }

        internal static void MarkLive(GameObject go)
        {
            Walk(go, g => true, g => g.isAsset = false);
        }

        static IEnumerable<GameObject> LiveObjects()
        {
            var list = new List<GameObject>();
            foreach (var r in roots.ToList()) Walk(r, g => g.activeInHierarchy, list.Add);
            return list;
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            foreach (var go in LiveObjects())
            {
                if (type == typeof(GameObject)) { yield return go; continue; }
                foreach (var c in go.comps.ToList())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        static string PathOf(GameObject go)
        {
            return go.tf.parentTf == null ? go.name : PathOf(go.tf.parentTf.go) + "/" + go.name;
        }
        internal static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string n = name.TrimStart('/');
            foreach (var go in LiveObjects())
            {
                if (!n.Contains('/')) { if (go.name == n) return go; continue; }
                string p = PathOf(go);
                if (p == n || (!rooted && p.EndsWith("/" + n))) return go;
            }
            return null;
        }
        /// <summary>
        /// A tag that was never defined matches no object and gives null here, whereas Unity's
        /// FindWithTag throws for an undefined tag.
        /// </summary>
        internal static GameObject FindByTag(string tag) { return LiveObjects().FirstOrDefault(g => g.tag == tag); }

        // ================ 组件 ================
        internal static Component AddComponent(GameObject go, Type type, bool lifecycle)
        {
            if (type == typeof(Transform)) return go.tf;
            if (type == typeof(RectTransform) || NeedsRect(type)) EnsureRect(go);
            if (type == typeof(RectTransform)) return go.tf;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in rc.types)
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t, lifecycle);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.comps.Add(c);
            if (c is Behaviour b)
            {
                behaviours.Add(b);
                if (lifecycle && go.Live) Awaken(b);
            }
            return c;
        }
        static bool NeedsRect(Type t) { return t.Namespace == "UnityEngine.UI" || t.Name == "Canvas" || t.Name == "CanvasGroup"; }
        internal static void EnsureRect(GameObject go)
        {
            if (go.tf is RectTransform) return;
            var old = go.tf;
            var rt = new RectTransform { go = go, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale };
            rt.parentTf = old.parentTf;
            if (old.parentTf != null) old.parentTf.children[old.parentTf.children.IndexOf(old)] = rt;
            foreach (var ch in old.children) { ch.parentTf = rt; rt.children.Add(ch); }
            go.tf = rt;
            go.comps[0] = rt;
        }

        // ================ 生命周期 ================
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int argc = 0)
        {
            string key = type.FullName + ":" + name + ":" + argc;
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        internal static void Call(Behaviour b, string name)
        {
            if (!(b is MonoBehaviour)) return;
            var m = FindMethod(b.GetType(), name);
            if (m == null) return;
            try
            {
                var r = m.Invoke(b, null);
                if (r is IEnumerator e) StartCoroutine((MonoBehaviour)b, e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static void Awaken(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.enabledCalled && !b.destroyed && b.go.Live)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void EnableBehaviour(Behaviour b) { Awaken(b); }
        internal static void DisableBehaviour(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Call(b, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            Walk(go, g => g.activeSelf, g =>
            {
                foreach (var c in g.comps.ToList())
                    if (c is Behaviour b && !b.destroyed && g.Live) Awaken(b);
            });
        }
        internal static void Deactivate(GameObject go)
        {
            Walk(go, g => true, g =>
            {
                foreach (var c in g.comps.ToList())
                    if (c is Behaviour b) { DisableBehaviour(b); if (b is MonoBehaviour mb) StopCoroutines(mb); }
            });
        }

        // ================ 销毁 ================
        internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var ch in go.tf.children.ToList()) DestroyNow(ch.go);
                foreach (var c in go.comps.ToList()) if (c is Behaviour) DestroyComponent(c);
                foreach (var c in go.comps) c.destroyed = true;
                if (go.tf.parentTf != null) go.tf.parentTf.children.Remove(go.tf);
                else roots.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Transform tf) DestroyNow(tf.go);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.go.comps.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (!c.go.isAsset)
                {
                    DisableBehaviour(b);
                    if (b is MonoBehaviour mb) StopCoroutines(mb);
                    if (b.awoken) Call(b, "OnDestroy");
                }
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        // ================ 消息 ================
        internal static void SendMessage(GameObject go, string method, object value)
        {
            foreach (var c in go.comps.ToList())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                var m = FindMethod(c.GetType(), method, 1) ?? FindMethod(c.GetType(), method, 0);
                // A message with no matching method on any component is silently skipped here,
                // while Unity's SendMessage by default logs an error that the message has no
                // receiver.
                if (m == null) continue;
                try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { value } : null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        // ================ 协程 ================
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines)
                if (c.owner == (object)owner) c.done = true;
            coroutines.RemoveAll(c => c.done);
        }
        static bool Ready(Coroutine co)
        {
            switch (co.waitFor)
            {
                case null: return Time.frameCount >= co.resumeFrame;
                case WaitForSeconds _: return Time.time >= co.resumeTime - 1e-5f;
                case Coroutine c: return c.done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation a: return a.isDone;
                // Other yield values, WaitForEndOfFrame and WaitForFixedUpdate among them, resume
                // on the next frame here, whereas Unity resumes WaitForEndOfFrame at the end of
                // the same frame.
                default: return Time.frameCount >= co.resumeFrame;
            }
        }
        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
                return;
            }
            var cur = co.routine.Current;
            if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) cur = StartCoroutine(co.owner, nested);
            co.waitFor = cur;
            co.resumeFrame = Time.frameCount + 1;
            if (cur is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
        }
        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.gameObject.Live) { co.done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ================ 帧 ================
        internal static void Step(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            if (pendingScene != null) LoadPendingScene();
            // This step calls no FixedUpdate and runs no physics, unlike Unity's player loop.
            foreach (var b in behaviours.ToList())
                if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours.ToList())
                if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            foreach (var b in behaviours.ToList())
                if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            // OnGUI runs once per step here, whereas Unity may call it several times a frame, once
            // for each GUI event.
            foreach (var b in behaviours.ToList())
                if (b.started && b.isActiveAndEnabled) Call(b, "OnGUI");
            // Coroutines resume after LateUpdate and OnGUI here, whereas Unity resumes yield null
            // and WaitForSeconds right after Update, before LateUpdate.
            RunCoroutines();
            var due = destroyQueue.Where(p => p.Value <= Time.time + 1e-5f).ToList();
            foreach (var p in due) { destroyQueue.Remove(p); if (p.Key) DestroyNow(p.Key); }
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (var r in roots.ToList()) if (!r.ddol) DestroyNow(r);
            activeScene = name;
            if (!EngineHost.scenes.TryGetValue(name, out var file))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var root in PrefabFile.LoadScene(file)) { MarkLive(root); AddRoot(root); Activate(root); }
        }

        internal static void ResetAll()
        {
            foreach (var r in roots.ToList())
            {
                try { DestroyNow(r); } catch (Exception) { }
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            GUI.presses.Clear();
            pendingScene = null;
            activeScene = "";
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            Resources.ClearCache();
        }

        // ================ 复制 ================
        internal static Object Clone(Object original, Transform parent, bool worldStays, Tuple<Vector3, Quaternion> pose)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return CloneAsset(original);
            var map = new Dictionary<object, object>();
            var copy = CopyTree(srcGo, map);
            copy.name = srcGo.name + "(Clone)";
            foreach (var kv in map.ToList()) if (kv.Key is Component sc) CopyFieldsOf(sc.GetType(), sc, kv.Value, map, false);
            if (pose != null) { copy.tf.m_LocalPosition = pose.Item1; copy.tf.m_LocalRotation = pose.Item2; }
            if (parent != null)
            {
                copy.tf.parentTf = parent;
                parent.children.Add(copy.tf);
                if (pose != null) { copy.tf.position = pose.Item1; copy.tf.rotation = pose.Item2; }
                else if (worldStays)
                {
                    copy.tf.position = srcGo.tf.position;
                    copy.tf.rotation = srcGo.tf.rotation;
                }
            }
            if (parent == null || !parent.go.isAsset)
            {
                MarkLive(copy);
                if (parent == null) AddRoot(copy);
                if (copy.Live) Activate(copy);
            }
            return original is Component oc ? (Object)map[oc] : copy;
        }

        static Object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFieldsOf(original.GetType(), original, copy, new Dictionary<object, object>(), true);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, activeSelfFlag = src.activeSelfFlag };
            map[src] = go;
            if (src.tf is RectTransform) EnsureRect(go);
            map[src.tf] = go.tf;
            foreach (var c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = go;
                go.comps.Add(nc);
                if (nc is Behaviour b) behaviours.Add(b);
                map[c] = nc;
            }
            foreach (var ch in src.tf.children)
            {
                var cc = CopyTree(ch.go, map);
                cc.tf.parentTf = go.tf;
                go.tf.children.Add(cc.tf);
            }
            return go;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static void CopyFieldsOf(Type type, object src, object dst, Dictionary<object, object> map, bool all)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(all ? !f.IsStatic : IsSerialized(f))) continue;
                    if (!Copyable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
                }
            }
        }

        static bool Copyable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // UnityEvent fields keep their defaults in the copy, unlike Unity's Instantiate, which
            // copies their persistent listeners.
            if (typeof(Delegate).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return false;
            if (t.IsArray) return Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsSerializable && !t.IsAbstract && !t.IsInterface;
        }

        static object CopyValue(object v, Type t, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
            if (t.IsValueType || v is string) return v;
            if (v is Array arr)
            {
                var et = t.GetElementType();
                var na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), et, map), i);
                return na;
            }
            if (v is IList list)
            {
                var et = t.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in list) nl.Add(CopyValue(e, et, map));
                return nl;
            }
            var nv = Activator.CreateInstance(v.GetType(), true);
            CopyFieldsOf(v.GetType(), v, nv, map, false);
            return nv;
        }
    }
}
