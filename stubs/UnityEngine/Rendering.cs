// Stand-in of the Unity engine: cameras and rendering parts, plain holders of what is set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    // A blank placeholder: new Sprite { name = "..." }.
    public class Sprite : Object { }

    public class Shader : Object
    {
        /// <summary>
        /// Never gives null: any name, even one that names no shader, yields a new Shader with that
        /// name, whereas Unity's Shader.Find returns null when no shader of that name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
    }

    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        [SerializeField] internal Material _material;
        bool _own;
        // As in Unity, reading `material` gives this renderer its own copy first.
        public Material material
        {
            get { if (!_own && _material != null) { _material = new Material(_material); _own = true; } return _material; }
            set { _material = value; _own = true; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
        public SpriteMaskInteraction maskInteraction;
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] internal Vector3[] _positions = new Vector3[0];
        public float startWidth = 1, endWidth = 1;
        public Color startColor = Color.white, endColor = Color.white;
        public bool useWorldSpace = true;
        public int positionCount { get => _positions.Length; set => System.Array.Resize(ref _positions, value); }
        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public Vector3 GetPosition(int index) => _positions[index];
    }

    // Plays for one second of game time after Play.
    public class ParticleSystem : Component
    {
        bool playing;
        float start;
        public void Play() { playing = true; start = Time.time; }
        public void Stop() { playing = false; }
        public bool IsAlive() => playing && Time.time - start < 1f;
    }

    public class Animator : Behaviour { }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    // An orthographic camera whose transform position is the view centre; main is the first active one tagged "MainCamera".
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> cameras = new List<Camera>();
        public bool orthographic = true;
        public float orthographicSize = 5;
        float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                foreach (var c in cameras) if (!c._destroyed && c._enabled && c._go._activeH && c._go.tag == "MainCamera") return c;
                return null;
            }
        }
        internal override void OnAttach() { cameras.RemoveAll(c => c._destroyed); cameras.Add(this); }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            var local = new Vector3((p.x / Screen.width * 2 - 1) * w, (p.y / Screen.height * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((l.x / w + 1) / 2 * Screen.width, (l.y / h + 1) / 2 * Screen.height, l.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
    }

    // UI rects are taken as placed at their transform position in screen space.
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera and the rect's pivot and size are ignored and the result is always true;
            // Unity returns false when the screen point cannot be projected onto the rectangle's
            // plane.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
