// Stand-in for Unity's engine: the device side (Screen, Input with touches and keys injected by
// Host, an orthographic Camera, BoxCollider2D, textures, sprites and audio play state).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        /// <summary>
        /// The DPI is fixed in this stub, while Unity reports the device's value, or 0 when that
        /// value is unknown.
        /// </summary>
        public static float dpi => 320;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public struct Touch
    {
        internal Touch(Vector2 position, TouchPhase phase)
        {
            this.position = position;
            this.phase = phase;
        }

        public Vector2 position { get; }
        public TouchPhase phase { get; }
    }

    // What Host injects before a frame holds for that frame only.
    public static class Input
    {
        internal static readonly List<Touch> pendingTouches = new List<Touch>();
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static Touch[] s_touches = new Touch[0];
        private static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();

        public static int touchCount => s_touches.Length;
        public static Touch[] touches => (Touch[])s_touches.Clone();
        public static bool GetKeyDown(KeyCode key) => s_keys.Contains(key);

        internal static void BeginFrame()
        {
            s_touches = pendingTouches.ToArray();
            pendingTouches.Clear();
            s_keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            s_touches = new Touch[0];
            s_keys.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            pendingTouches.Clear();
            pendingKeys.Clear();
        }
    }

    // Orthographic, looking along +z, no rotation.
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // This stub finds the camera by the object name "Main Camera", while Unity takes
                // the first enabled camera tagged MainCamera.
                GameObject go = GameObject.Find("Main Camera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public float orthographicSize { get; set; } = 5;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float aspect => rect.width * Screen.width / (rect.height * Screen.height);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float u = (position.x - rect.x * Screen.width) / (rect.width * Screen.width) * 2 - 1;
            float v = (position.y - rect.y * Screen.height) / (rect.height * Screen.height) * 2 - 1;
            Vector3 eye = transform.position;
            return new Vector3(eye.x + u * orthographicSize * aspect, eye.y + v * orthographicSize, eye.z + position.z);
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }

        public bool OverlapPoint(Vector2 point)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return false;
            }
            Vector3 scale = transform.lossyScale;
            Vector3 center = transform.position;
            float cx = center.x + offset.x * scale.x;
            float cy = center.y + offset.y * scale.y;
            float hx = Math.Abs(size.x * scale.x) / 2;
            float hy = Math.Abs(size.y * scale.y) / 2;
            return Math.Abs(point.x - cx) <= hx && Math.Abs(point.y - cy) <= hy;
        }
    }

    public enum TextureFormat
    {
        Alpha8,
        RGB24,
        RGBA32,
        ARGB32
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    // Pixels are kept in memory; with no renderer, what ReadPixels reads from the screen is black.
    public class Texture2D : Texture
    {
        private Color[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The format and mipmap arguments are ignored in this stub, and pixels are always kept as
        /// Color values.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            m_pixels = new Color[width * height];
        }

        public Color[] GetPixels() => (Color[])m_pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != m_pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            m_pixels = (Color[])colors.Clone();
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
            {
                for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++)
                {
                    m_pixels[y * width + x] = Color.black;
                }
            }
        }

        public void Apply()
        {
        }
    }

    public enum SpriteMeshType
    {
        FullRect,
        Tight
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// The pivot, extrude and mesh type are ignored in this stub, so the sprite keeps only its
        /// texture, rect and pixels per unit.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pixelsPerUnit = pixelsPerUnit;
            return sprite;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public class AudioClip : Object
    {
    }

    // Play state only: there is no sound device.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool isPlaying { get; private set; }

        /// <summary>
        /// In this stub isPlaying stays true until Pause or Stop because no playback time passes,
        /// while in Unity it turns false once a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }
}
