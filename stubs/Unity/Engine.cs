// A stand-in for the Unity engine, written for this project: not Unity's code.
// The host's machinery: scenes, frames, messages, coroutines, cloning, destroying, input and the text view
// that stands in for the renderer. The start (example/) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

namespace UnityEngine
{
    public static class Engine
    {
        const float FrameTime = 0.02f;
        public static bool quit;
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Coroutine> routines = new();
        internal static readonly HashSet<KeyCode> keys = new();
        static readonly Dictionary<string, Action> scenes = new();
        static readonly List<(Object obj, double at)> doomed = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        internal static string sceneName, pendingScene;
        internal static double time, realTime;
        static int frame;

        public static void Register(string name, Action build) => scenes[name] = build;

        // Builds the scene at once; the game's SceneManager.LoadScene waits for the frame's end.
        public static void Load(string name)
        {
            // The old scene's objects are flagged and dropped without OnDisable or OnDestroy,
            // which Unity sends when a scene unloads.
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            Physics2D.Clear();
            sceneName = name;
            scenes[name]();
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList()) Wake(go);
        }

        // A prefab asset: it gets no messages and no Find finds it.
        public static GameObject Asset(GameObject go)
        {
            go.asset = true;
            return go;
        }

        public static void Frame()
        {
            // deltaTime is a fixed 0.02 seconds times timeScale; Unity measures each frame's real
            // duration.
            Time.deltaTime = FrameTime * Time.timeScale;
            List<Behaviour> live = Find<Behaviour>().Where(b => b.enabled).ToList();
            foreach (Behaviour b in live.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (Behaviour b in live.Where(Live)) Call(b, "Update");
            foreach (Coroutine c in routines.ToList())
                if (c.frame != frame && routines.Contains(c) && Live(c.owner) && (c.ready == null || c.ready())) Advance(c);
            // FixedUpdate runs once per frame, after Update and coroutines, whereas Unity runs it
            // on its own fixed timestep before Update.
            if (Time.timeScale > 0)
            {
                foreach (Behaviour b in Find<Behaviour>().Where(b => b.enabled).ToList()) Call(b, "FixedUpdate");
                Physics2D.Step();
            }
            time += Time.deltaTime;
            realTime += FrameTime;
            frame++;
            keys.Clear();
            foreach (var d in doomed.Where(d => d.at <= time).ToList())
            {
                doomed.Remove(d);
                Kill(d.obj);
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !quit; i++) Frame();
        }

        public static void Press(KeyCode key) => keys.Add(key);

        // Sends an Input System action through the PlayerInput, as On<Action>(InputValue).
        public static bool Send(string action, object value)
        {
            PlayerInput input = Find<PlayerInput>().FirstOrDefault();
            if (input != null) Message(input.gameObject, "On" + action, new InputValue { value = value });
            return input != null;
        }

        // Clicks a shown UI Toolkit button, or else a uGUI Button, by name.
        public static bool Click(string name)
        {
            UIElements.Button button = Find<UIDocument>().Where(d => d.shown).Select(d => d.rootVisualElement.Q<UIElements.Button>(name)).FirstOrDefault(b => b != null);
            if (button != null)
            {
                button.Click();
                return true;
            }
            UI.Button ugui = Find<UI.Button>().FirstOrDefault(b => b.gameObject.name == name);
            ugui?.onClick.Invoke();
            return ugui != null;
        }

        // The text view: what the screen shows.
        public static string Show()
        {
            var text = new StringBuilder($"scene {sceneName}, time scale {Time.timeScale}\n");
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && o.activeInHierarchy)) Show(go.transform, "", text);
            return text.ToString();
        }

        static void Show(Transform t, string indent, StringBuilder text)
        {
            string parts = string.Join(", ", t.gameObject.components.Select(c => c.Show()).Where(s => !string.IsNullOrEmpty(s)));
            text.AppendLine($"{indent}{t.gameObject.name} {(Vector2)t.position} {parts}".TrimEnd());
            foreach (Transform child in t.children.Where(c => c.gameObject.activeSelf)) Show(child, indent + "  ", text);
        }

        internal static IEnumerable<T> Find<T>() => objects.Where(o => o.activeInHierarchy && !o.destroyed).SelectMany(o => o.components.OfType<T>()).ToList();

        static bool Live(Behaviour b) => b.enabled && !b.gameObject.destroyed && b.gameObject.activeInHierarchy;

        // Awake, then OnEnable, on the active components of a tree.
        internal static void Wake(GameObject go)
        {
            // OnEnable is called on disabled behaviours too, unlike Unity, which calls it only for
            // enabled ones.
            foreach (Behaviour b in go.transform.Tree().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<Behaviour>()).ToList())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                Call(b, "OnEnable");
            }
        }

        internal static void Message(GameObject go, string message, object arg)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList()) Call(b, message, arg);
        }

        // A message is looked up on the object's class first, then its bases, private ones included.
        static void Call(Behaviour b, string message, params object[] args)
        {
            if (!methods.TryGetValue((b.GetType(), message), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(Object); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(b.GetType(), message)] = m;
            }
            if (m == null || m.GetParameters().Length != args.Length) return;
            try
            {
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        static void Report(Exception e) => Console.WriteLine($"{e.GetType().Name}: {e.Message}\n{e.StackTrace}");

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var c = new Coroutine { owner = owner, body = body, frame = frame };
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (c.body.MoveNext()) c.ready = (c.body.Current as YieldInstruction)?.ready;
                else routines.Remove(c);
            }
            catch (Exception e)
            {
                routines.Remove(c);
                Report(e);
            }
        }

        internal static GameObject Root(Object o) => o as GameObject ?? ((Component)o).gameObject;

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(Root(original), parent, map);
            copy.name += "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object inner)) f.SetValue(c, inner);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            go.components.Clear();
            map[source] = go;
            foreach (Component c in source.components)
            {
                Component copy = c.Copy();
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            go.transform = (Transform)map[source.transform];
            go.transform.SetParent(parent);
            foreach (Transform child in source.transform.children) Clone(child.gameObject, go.transform, map);
            return go;
        }

        internal static void Destroy(Object obj, float t) => doomed.Add((obj, time + t));

        /// <summary>
        /// No OnDisable or OnDestroy is sent to what is destroyed here, which Unity does send.
        /// </summary>
        static void Kill(Object obj)
        {
            if (obj == null || obj.destroyed) return;
            if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                routines.RemoveAll(r => r.owner == c);
                return;
            }
            Transform root = ((GameObject)obj).transform;
            root.SetParent(null);
            foreach (Transform t in root.Tree().ToList())
            {
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
                routines.RemoveAll(r => r.owner.gameObject == t.gameObject);
            }
        }
    }
}
