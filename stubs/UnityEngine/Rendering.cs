// Part of a plain stand-in for the Unity engine, not Unity's code: cameras, lights, renderers, materials,
// meshes, text, animation and particles. Nothing is drawn; the state a viewer would see is kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        Matrix4x4? customWorldToCamera;

        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera"; null when there is none.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>World to camera space (camera space looks down -z). Unless set, it follows the transform:
        /// scale(1, 1, -1) * transform.worldToLocalMatrix.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                if (customWorldToCamera.HasValue) return customWorldToCamera.Value;
                return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix;
            }
            set { customWorldToCamera = value; }
        }

        /// <summary>The world point at screen pixel (x, y) (origin bottom-left) and z world units in front of
        /// the camera, through the perspective of fieldOfView, or orthographicSize when orthographic.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float w = Screen.width, h = Screen.height;
            float nx = 2f * position.x / w - 1f, ny = 2f * position.y / h - 1f;
            float halfHeight = orthographic ? orthographicSize : (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
            float halfWidth = halfHeight * (w / h);
            var cameraSpace = new Vector3(nx * halfWidth, ny * halfHeight, -position.z);
            return worldToCameraMatrix.inverse.MultiplyPoint(cameraSpace);
        }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2 }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public LightType type = LightType.Point;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        internal Material() { name = "Default-Material"; }

        /// <summary>A copy of another material, with its name and colours.</summary>
        public Material(Material source)
        {
            name = source.name;
            foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
        }

        /// <summary>The main colour ("_Color"); white until set.</summary>
        public Color color
        {
            get { return colors.TryGetValue("_Color", out Color c) ? c : Color.white; }
            set { colors["_Color"] = value; }
        }

        /// <summary>Sets a named colour; "_Color" is the main colour.</summary>
        public void SetColor(string name, Color color) { colors[name] = color; }
    }

    public class Renderer : Component
    {
        Material current;
        bool ownCopy;

        public bool enabled = true;

        /// <summary>The material as shared with other renderers.</summary>
        public Material sharedMaterial
        {
            get { return current; }
            set { current = value; ownCopy = false; }
        }

        /// <summary>This renderer's own material: the first read copies the shared one (or makes a new one when
        /// there is none), and the renderer uses that copy from then on.</summary>
        public Material material
        {
            get
            {
                if (!ownCopy || !current)
                {
                    Material copy = current ? new Material(current) : new Material();
                    copy.name = (current ? current.name : copy.name) + " (Instance)";
                    current = copy;
                    ownCopy = true;
                }
                return current;
            }
            set { current = value; ownCopy = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0];
        Vector2[] uvArray = new Vector2[0], uv2Array = new Vector2[0];
        Color[] colorArray = new Color[0];

        public Mesh() { }

        // Each read returns a new copy of the data, and each write copies the array in.
        public Vector3[] vertices { get { return (Vector3[])vertexArray.Clone(); } set { vertexArray = Copy(value); } }

        public Vector2[] uv { get { return (Vector2[])uvArray.Clone(); } set { uvArray = Copy(value); } }

        public Vector2[] uv2 { get { return (Vector2[])uv2Array.Clone(); } set { uv2Array = Copy(value); } }

        public Color[] colors { get { return (Color[])colorArray.Clone(); } set { colorArray = Copy(value); } }

        public int vertexCount { get { return vertexArray.Length; } }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
        public float characterSize = 1f;
    }

    public class GUIText : Behaviour
    {
        public string text = string.Empty;
        public int fontSize;
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class Animation : Behaviour
    {
        // The clip playing now: its name, or null for the default clip.
        internal string playingClip;
        internal bool playing;
        internal float fadeLength;

        public WrapMode wrapMode = WrapMode.Default;

        /// <summary>True while a clip plays. Clip lengths are not known to the stand-in, so a started clip
        /// plays on.</summary>
        public bool isPlaying { get { return playing && enabled && gameObject.activeInHierarchy; } }

        /// <summary>True while the named clip plays.</summary>
        public bool IsPlaying(string name) { return isPlaying && playingClip == name; }

        /// <summary>Plays the default clip.</summary>
        public bool Play() { return Start(null, 0f); }

        /// <summary>Plays the named clip at once.</summary>
        public bool Play(string animation) { return Start(animation, 0f); }

        /// <summary>Fades into the named clip over fadeLength seconds.</summary>
        public void CrossFade(string animation, float fadeLength) { Start(animation, fadeLength); }

        bool Start(string clip, float fade)
        {
            playingClip = clip;
            fadeLength = fade;
            playing = true;
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        internal bool playing;

        /// <summary>True from Play on: the stand-in's systems loop, as Unity's do by default.</summary>
        public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }

        public void Play() { playing = true; }
    }
}
