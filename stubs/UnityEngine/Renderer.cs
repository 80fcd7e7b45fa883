// Stand-in for the Unity engine: renderers and what they draw with. Nothing is drawn: each holds what is set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material _material;

        public bool enabled { get; set; } = true;

        /// <summary>The renderer's own material, made on first use as in Unity.</summary>
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }

        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public Vector2 mainTextureOffset { get; set; }

        public void SetColor(string propertyName, Color color) { _colors[propertyName] = color; }

        /// <summary>The colour set under the name; white (the shaders' default tint) when none is.</summary>
        internal Color GetColor(string propertyName)
        {
            Color c;
            return _colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }

        /// <summary>The place in the drawing order of the objects drawn with this material (held; nothing is drawn).</summary>
        public int renderQueue { get; set; }

        /// <summary>Sets a shader's vector or matrix: nothing is drawn, nothing reads them.</summary>
        public void SetVector(string propertyName, Vector4 vector) { }

        public void SetMatrix(string propertyName, Matrix4x4 matrix) { }
    }

    /// <summary>A shader, held by name only: nothing is drawn.</summary>
    public class Shader : Object { }

    /// <summary>A font asset, held by name only: its glyphs are missing art.</summary>
    public class Font : Object { }

    public class Sprite : Object
    {
        Texture2D _texture;

        public Bounds bounds { get; set; }

        public Rect rect { get; set; }
        /// <summary>The sprite's rectangle on its texture, in pixels.</summary>
        public Rect textureRect { get; set; }

        /// <summary>The texture the sprite is cut from: a blank one of the sprite's name unless set.</summary>
        public Texture2D texture { get { return _texture ?? (_texture = new Texture2D { name = name }); } set { _texture = value; } }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    /// <summary>A texture holding its pixels in memory (nothing is uploaded anywhere).</summary>
    public class Texture2D : Texture
    {
        public Texture2D() { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Sets a pixel: nothing is drawn, nothing reads it.</summary>
        public void SetPixel(int x, int y, Color color) { }

        /// <summary>Uploads the pixels to the graphics card: there is none.</summary>
        public void Apply() { }
    }

    public class MeshRenderer : Renderer { }

    public class TextAsset : Object
    {
        public string text { get; set; } = string.Empty;
    }

    /// <summary>A particle system: nothing is emitted.</summary>
    public class ParticleSystem : Component
    {
        public float startSize { get; set; } = 1f;

        public float startSpeed { get; set; } = 5f;

        /// <summary>The particles' first rotation, in radians.</summary>
        public float startRotation { get; set; }

        /// <summary>Plays this system and, when asked, those of its children: nothing is emitted here.</summary>
        public void Play(bool withChildren = true) { }

        public void Pause(bool withChildren = true) { }
    }

    public class Camera : Behaviour
    {
        /// <summary>The camera rendering now: none, since the stand-in renders nothing.</summary>
        public static Camera current { get { return null; } }

        /// <summary>The first live camera tagged "MainCamera", or none.</summary>
        public static Camera main
        {
            get { foreach (Camera c in FindObjectsOfType(typeof(Camera))) if (c.enabled && c.gameObject.tag == "MainCamera") return c; return null; }
        }

        public Matrix4x4 worldToCameraMatrix { get; set; } = Matrix4x4.identity;

        /// <summary>Half the height of the view in world units (an orthographic camera).</summary>
        public float orthographicSize { get; set; } = 5f;

        public int pixelWidth { get; set; } = 640;

        public int pixelHeight { get; set; } = 1136;

        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        /// <summary>World to pixels for the orthographic camera: the view's centre is the screen's centre; z is the depth.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3((position.x - c.x) / (2f * w) * pixelWidth + pixelWidth * 0.5f,
                               (position.y - c.y) / (2f * h) * pixelHeight + pixelHeight * 0.5f,
                               position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(c.x + (position.x - pixelWidth * 0.5f) / pixelWidth * 2f * w,
                               c.y + (position.y - pixelHeight * 0.5f) / pixelHeight * 2f * h,
                               c.z + position.z);
        }
    }

    /// <summary>A line through points: nothing is drawn, its points are not kept.</summary>
    public class LineRenderer : Renderer
    {
        public void SetVertexCount(int count) { }

        public void SetPosition(int index, Vector3 position) { }
    }
}
