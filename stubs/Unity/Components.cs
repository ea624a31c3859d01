// A stand-in for the Unity engine, written for this project: not Unity's code.
// The engine's other components and services, and the packages the scripts use (UI, TextMeshPro, Input System,
// UI Toolkit, scenes, tilemaps, URP, Cinemachine, Mathematics), each as small as the scripts need.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // A state the animator can be in: its tag, the bool that leads to it (none for the default state)
        // and its clip length in seconds. The start gives each animator its states.
        public class State
        {
            public string tag, param;
            public float length = 1;
        }

        public List<State> states = new();
        Dictionary<string, bool> bools = new();
        State current;
        float timeInState;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            Pick();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            Pick();
            return new AnimatorStateInfo { normalizedTime = timeInState / current.length, tag = current.tag };
        }

        void Pick()
        {
            State s = states.FirstOrDefault(s => s.param != null && bools.GetValueOrDefault(s.param)) ?? states.FirstOrDefault(s => s.param == null) ?? current ?? new State();
            if (s != current) timeInState = 0;
            current = s;
        }

        void Update() => timeInState += Time.deltaTime;

        internal override void Cloned()
        {
            bools = new();
            current = null;
        }

        internal override string Show() => string.Join(" ", bools.Select(b => $"{b.Key}={b.Value}"));
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
        internal string tag;
        public bool IsTag(string tag) => this.tag == tag;
    }

    public class Material
    {
        internal readonly SortedDictionary<string, object> values = new();
        public void SetFloat(string name, float value) => values[name] = value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        public void SetColor(string name, Color value) => values[name] = value;
    }

    public class Renderer : Component
    {
        Material shared;
        /// <summary>
        /// Gives a fresh, empty Material here, whereas Unity's renderer.material gives a copy of
        /// the shared material with its values.
        /// </summary>
        public Material material => shared ??= new Material();
        internal override void Cloned() => shared = null;
        internal override string Show() => shared == null ? null : string.Join(" ", shared.values.Select(v => $"{v.Key}={v.Value}"));
    }

    public class SpriteRenderer : Renderer { }

    public class ParticleSystem : Component { }

    public class Canvas : Behaviour { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any active Camera counts here, whatever its tag; Unity's Camera.main only returns a
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindFirstObjectByType<Camera>();

        // 100 pixels a unit, the camera's position at the middle of a 1920 x 1080 screen.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = (position - transform.position) * 100;
            return new Vector3(d.x + 960, d.y + 540);
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
        internal override string Show() => $"fill {fillAmount:0.##}";
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
        public UnityEngine.RectTransform rectTransform => (UnityEngine.RectTransform)transform;
        internal override string Show() => $"\"{text}\"";
    }
}

namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        internal object value;
        public T Get<T>() => (T)value;
    }

    public class PlayerInput : Behaviour { }
}

namespace UnityEngine.UIElements
{
    public enum DisplayStyle { Flex, None }

    public class Style
    {
        public DisplayStyle display;
    }

    public class VisualElement
    {
        public string name;
        public Style style = new();
        internal readonly List<VisualElement> children = new();

        public T Q<T>(string name) where T : VisualElement => All().OfType<T>().FirstOrDefault(e => e.name == name);
        internal IEnumerable<VisualElement> All() => children.SelectMany(c => c.All()).Prepend(this);
    }

    public class Button : VisualElement
    {
        public event Action clicked;
        internal void Click() => clicked?.Invoke();
    }

    // Builds rootVisualElement from its UXML file (a path beside the program) when first asked.
    public class UIDocument : Behaviour
    {
        public string source;
        VisualElement root;
        public VisualElement rootVisualElement => root ??= Build(XElement.Load(Path.Combine(AppContext.BaseDirectory, source)));
        internal bool shown => rootVisualElement.style.display != DisplayStyle.None;

        static VisualElement Build(XElement x)
        {
            VisualElement e = x.Name.LocalName == "Button" ? new Button() : new VisualElement();
            e.name = (string)x.Attribute("name");
            e.children.AddRange(x.Elements().Select(Build));
            return e;
        }

        internal override string Show() => shown ? "shown: " + string.Join(" ", rootVisualElement.All().OfType<Button>().Select(b => b.name)) : "hidden";
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.pendingScene = name;
        public static Scene GetActiveScene() => new() { name = Engine.sceneName };
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object { }

    public class Tilemap : Component
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new();

        public BoundsInt cellBounds => tiles.Count == 0 ? new() : new()
        {
            xMin = tiles.Keys.Min(c => c.x), yMin = tiles.Keys.Min(c => c.y),
            xMax = tiles.Keys.Max(c => c.x) + 1, yMax = tiles.Keys.Max(c => c.y) + 1,
        };

        public TileBase GetTile(Vector3Int position) => tiles.GetValueOrDefault(position);
        public void SetTile(Vector3Int position, TileBase tile) => tiles[position] = tile;
        internal override string Show() => tiles.Count > 4 ? $"{tiles.Count} tiles" : string.Join(" ", tiles.Select(t => $"{t.Value.name} at ({t.Key.x}, {t.Key.y})"));
    }
}

namespace UnityEngine.Rendering
{
    public class ClampedFloatParameter
    {
        public float value;
    }

    public class VolumeComponent
    {
        public ClampedFloatParameter intensity = new();
    }

    public class VolumeProfile
    {
        public List<VolumeComponent> components = new();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile = new();
        internal override string Show() => string.Join(" ", profile.components.Select(c => $"{c.GetType().Name} {c.intensity.value:0.##}"));
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Vignette : VolumeComponent { }
    public class ChromaticAberration : VolumeComponent { }
    public class Light2D : Behaviour { }
}

namespace Unity.Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineCamera : UnityEngine.Behaviour
    {
        public LensSettings Lens;
        internal override string Show() => $"lens size {Lens.OrthographicSize:0.##}";
    }
}

namespace Unity.Mathematics
{
    public struct quaternion
    {
        public static quaternion identity => new();
        /// <summary>
        /// Every quaternion converts to the identity here; Unity.Mathematics converts the rotation
        /// it holds.
        /// </summary>
        public static implicit operator UnityEngine.Quaternion(quaternion q) => UnityEngine.Quaternion.identity;
    }
}
