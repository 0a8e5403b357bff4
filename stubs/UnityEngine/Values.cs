// Stand-in for Unity's value types and plain components (UnityEngine): vectors, colours, textures,
// renderers, particles, audio, canvas, camera. They hold their values; nothing is drawn or heard.
using System;
using System.Collections;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => default;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public float x, y, z;
        public static Quaternion identity => default;
        // オイラー角のまま持つ
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { x = x, y = y, z = z };
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static int Abs(int value) => Math.Abs(value);
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class ColorUtility
    {
        // "#rrggbb" / "#rrggbbaa"
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            var hex = htmlString.TrimStart('#');
            // Only six or eight hex digits; Unity also accepts three- or four-digit forms and
            // colour names. "#336699" gives v 0x336699ff, so r 0.2, g 0.4, b 0.6, a 1.
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, null, out var v)) return false;
            if (hex.Length == 6) v = v << 8 | 0xff;
            color = new Color((v >> 24) / 255f, (v >> 16 & 0xff) / 255f, (v >> 8 & 0xff) / 255f, (v & 0xff) / 255f);
            return true;
        }
    }

    public class Texture : Object { }

    // 白紙の画像: 大きさだけを持つ
    public class Texture2D : Texture
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Returns an empty sprite and ignores every argument; Unity builds the sprite from the
        /// texture region.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class Material : Object
    {
        public Material() { }
        /// <summary>
        /// Ignores the source; Unity copies its shader and properties.
        /// </summary>
        public Material(Material source) { }
        public void SetTexture(string name, Texture value) { }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class ParticleSystem : Component
    {
        bool loop;
        public MainModule main => new MainModule(this);
        public void Play() { }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public bool loop { get => system.loop; set => system.loop = value; }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public void Play() { }
    }

    public class Animator : Behaviour { }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
    }

    public sealed class Coroutine { }

    // 素朴な投影: ワールド座標 1 = 100 ピクセル、画面中央が原点
    public class Camera : Behaviour
    {
        /// <summary>
        /// Always one fixed camera; Unity returns the enabled camera tagged MainCamera, or null if
        /// there is none.
        /// </summary>
        public static Camera main { get; } = new Camera();
        public Vector3 WorldToScreenPoint(Vector3 position) => new Vector3(960 + position.x * 100, 540 + position.y * 100, position.z);
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam.WorldToScreenPoint(worldPoint);

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores the camera, scale, rotation and pivot and always returns true; Unity returns
            // false when the point cannot reach the rectangle's plane.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public enum KeyCode { A, D, Return, Escape, UpArrow, DownArrow, RightArrow, LeftArrow }

    public class WaitUntil : IEnumerator
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public object Current => null;
        public bool MoveNext() => !predicate();
        public void Reset() { }
    }
}

namespace UnityEngine.Audio
{
    // SoundEffect.cs の using のためだけにある
    public class AudioMixer : Object { }
}

namespace UnityEngine.Serialization
{
    // AttackList.cs の using のためだけにある
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
