// Stand-in for Unity's textures, sprites, materials, renderers and particle systems (no engine here): they only hold values
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public bool LoadImage(byte[] data) => true;
    }

    public static class ImageConversion
    {
        public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable = false) => tex.LoadImage(data);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };

        public static Sprite Blank(string name) => new Sprite { name = name, texture = new Texture2D(1, 1), rect = new Rect(0, 0, 1, 1), pivot = new Vector2(0.5f, 0.5f) };

        internal Sprite CloneNamed(string n) => new Sprite { name = n, texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string prop, Color c) => colors[prop] = c;
        public Color GetColor(string prop) => colors.TryGetValue(prop, out Color c) ? c : Color.white;
    }

    public class Renderer : Behaviour
    {
        Material mat;

        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get => mat ?? (mat = new Material()); set => mat = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> points = new List<Vector3>();

        public int positionCount => points.Count;
        public void SetPosition(int i, Vector3 p) { while (points.Count <= i) points.Add(Vector3.zero); points[i] = p; }
        public Vector3 GetPosition(int i) => points[i];
    }

    // No particles are ever emitted: Play and Stop only switch isPlaying.
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public int particleCount => 0;
        public void Play(bool withChildren = true) => isPlaying = true;
        public void Stop(bool withChildren = true) => isPlaying = false;
        public bool IsAlive(bool withChildren = true) => false;
    }
}
