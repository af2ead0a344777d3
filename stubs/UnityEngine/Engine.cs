// Stand-in for the Unity engine: the player loop that the host drives. It holds the objects, sends
// the messages of each 0.02 s frame, copies prefabs and loads the scenes that the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Scene builders by scene name, registered by the host.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> coroutines = new List<(MonoBehaviour, IEnumerator, int)>();
        internal static string pendingScene, activeScene = "";
        internal static int frame;
        static bool loading;
        static GameObject mouseOver;
        static readonly Dictionary<(Type, string), (MethodInfo method, bool takesArg)> methods = new Dictionary<(Type, string), (MethodInfo, bool)>();

        /// <summary>Scene objects that are active, prefabs left out.</summary>
        internal static List<GameObject> Live() => objects.Where(g => !g.prefab && g.activeInHierarchy).ToList();

        /// <summary>Marks an object and its children as a prefab asset: it never runs and is not in the scene.</summary>
        public static GameObject MakePrefab(GameObject g)
        {
            g.prefab = true;
            foreach (var child in g.transform.children) MakePrefab(child.gameObject);
            return g;
        }

        internal static void Invoke(MonoBehaviour b, string name, object arg = null)
        {
            var type = b.GetType();
            if (!methods.TryGetValue((type, name), out var found))
            {
                MethodInfo m = null;
                for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(type, name)] = found = (m, m?.GetParameters().Length == 1);
            }
            if (found.method == null) return;
            try { found.method.Invoke(b, found.takesArg ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        /// <summary>Awake, once, for the scripts of an active object and its children.</summary>
        internal static void Awaken(GameObject g)
        {
            if (loading || g.prefab || !g.activeInHierarchy) return;
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                if (!b.awoken) { b.awoken = true; Invoke(b, "Awake"); }
            foreach (var child in g.transform.children.ToList()) Awaken(child.gameObject);
        }

        static MonoBehaviour[] Scripts() => Object.FindObjectsOfType<MonoBehaviour>();
        static bool Runs(MonoBehaviour b) => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

        static void RunStarts()
        {
            foreach (var b in Scripts())
                if (b.awoken && !b.started && Runs(b)) { b.started = true; Invoke(b, "Start"); }
        }

        static void Send(string message)
        {
            foreach (var b in Scripts()) if (b.started && Runs(b)) Invoke(b, message);
        }

        /// <summary>
        /// Each call is one frame in which FixedUpdate, Physics.Step and OnGUI run exactly once,
        /// whereas Unity runs FixedUpdate and the physics step zero or more times a frame as
        /// elapsed time requires, and OnGUI once per GUI event.
        /// </summary>
        public static void Frame()
        {
            frame++;
            RunStarts();
            Send("FixedUpdate");
            Physics.Step();
            MouseOver();
            RunStarts();
            Send("Update");
            foreach (var co in coroutines.ToList())
                if (co.frame != frame && (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy || !co.routine.MoveNext())) coroutines.Remove(co);
            foreach (var a in Object.FindObjectsOfType<Animator>()) if (a.enabled) a.Tick();
            GUI.drawnTexture = null;
            Send("OnGUI");
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            Input.EndFrame();
            if (pendingScene != null) { string scene = pendingScene; pendingScene = null; Load(scene); }
        }

        static void MouseOver()
        {
            var cam = Camera.main;
            GameObject now = null;
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, float.MaxValue)) now = hit.transform.gameObject;
            if (ReferenceEquals(now, mouseOver)) return;
            if (mouseOver != null) mouseOver.SendMessage("OnMouseExit");
            mouseOver = now;
            now?.SendMessage("OnMouseEnter");
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) if (b.awoken) Invoke(b, "OnDestroy");
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
                objects.Remove(g);
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b && b.awoken) Invoke(b, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        /// <summary>Destroys the scene objects that are not kept, builds the named scene, runs Awake, then raises sceneLoaded.</summary>
        public static void Load(string name)
        {
            foreach (var g in objects.Where(g => !g.prefab && !g.kept && g.transform.parent is null).ToList()) DestroyNow(g);
            activeScene = name;
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            foreach (var g in objects.Where(g => !g.prefab && g.transform.parent is null).ToList()) Awaken(g);
            SceneManager.Loaded(name);
        }

        /// <summary>A fresh player: no objects, input, collision rules or listeners.</summary>
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            pendingScene = null;
            mouseOver = null;
            Physics.Reset();
            Input.Reset();
            SceneManager.Reset();
            EventSystem.current = new EventSystem();
            Cursor.texture = null;
        }

        internal static GameObject Clone(GameObject original, Transform parent, Vector3? position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(original, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            root.name = original.name + "(Clone)";
            if (parent is not null) root.transform.SetParent(parent, false);
            if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation; }
            Awaken(root);
            return root;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var g = new GameObject(original.name) { layer = original.layer, activeSelf = original.activeSelf };
            map[original] = g;
            map[original.transform] = g.transform;
            foreach (var c in original.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType());
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in original.transform.children) CopyTree(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        // Scripts copy their public and [SerializeField] fields, engine components their whole state.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var e in l) list.Add(CopyValue(e, map));
                    return list;
                case Events.UnityEvent e:
                    return e.Copy(o => (Object)CopyValue(o, map));
                // Plain class instances, also those inside copied arrays and lists, are shared by
                // original and clone here, whereas Unity's Instantiate gives the clone its own
                // copies of serializable class fields.
                default:
                    return value;
            }
        }
    }
}
