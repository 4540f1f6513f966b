// Stand-in for the Unity engine (not Unity itself): Resources read from the project's own text files,
// textures, sprites, sound and the other components the scripts hold.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Assets under the Resources folder beside the program: NAME.prefab (see PrefabReader),
    /// NAME.tex ("width height #RRGGBBAA", a flat placeholder image), NAME.clip (its length in
    /// seconds, a silent placeholder). An asset is loaded once and shared, as in the engine.
    /// </summary>
    public static class Resources
    {
        private static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => type.IsAssignableFrom(AssetType(f)) || type == typeof(Sprite) && AssetType(f) == typeof(Texture2D));
            return file == null ? null : LoadFile(file, type == typeof(Sprite));
        }

        /// <summary>The assets of the type in the folder, in name order.</summary>
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => type.IsAssignableFrom(AssetType(f))).Select(f => LoadFile(f, false)).ToArray();
        }

        private static Type AssetType(string file)
        {
            switch (Path.GetExtension(file))
            {
                case ".prefab": return typeof(GameObject);
                case ".tex": return typeof(Texture2D);
                case ".clip": return typeof(AudioClip);
                default: return typeof(void);
            }
        }

        private static Object LoadFile(string file, bool asSprite)
        {
            var key = file + (asSprite ? ":sprite" : "");
            if (Cache.TryGetValue(key, out var cached)) return cached;
            var name = Path.GetFileNameWithoutExtension(file);
            var words = File.ReadAllText(file).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            Object asset;
            switch (Path.GetExtension(file))
            {
                case ".prefab":
                    asset = PrefabReader.Read(File.ReadAllLines(file));
                    break;
                case ".clip":
                    asset = new AudioClip { name = name, length = float.Parse(words[0], CultureInfo.InvariantCulture) };
                    break;
                default:
                    if (asSprite)
                    {
                        var t = (Texture2D)LoadFile(file, false);
                        // The sprite covers the whole texture, with its pivot at the centre and
                        // 100 pixels per unit; in Unity these values come from the texture's
                        // import settings.
                        asset = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), 100);
                        asset.name = name;
                        break;
                    }
                    var texture = new Texture2D(int.Parse(words[0]), int.Parse(words[1])) { name = name };
                    texture.SetPixels(0, 0, texture.width, texture.height,
                        Enumerable.Repeat(PrefabReader.ParseColor(words[2]), texture.width * texture.height).ToArray());
                    asset = texture;
                    break;
            }
            Cache[key] = asset;
            return asset;
        }
    }

    public class Texture2D : Object
    {
        private readonly Color[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        public int width { get; }
        public int height { get; }

        /// <summary>Row by row from the bottom left.</summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel = 0)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(_pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel = 0)
        {
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(colors, j * blockWidth, _pixels, (y + j) * width + x, blockWidth);
        }

        /// <summary>Nothing to upload: there is no renderer.</summary>
        public void Apply()
        {
        }

        internal override Object Copy()
        {
            var copy = new Texture2D(width, height) { name = name + "(Clone)" };
            _pixels.CopyTo(copy._pixels, 0);
            return copy;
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
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// The stub ignores rect, extrude, meshType and border, so the sprite always spans the
        /// whole texture; Unity's Sprite.Create cuts out the given rect.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100,
            uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default) =>
            new Sprite { name = "", texture = texture, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    /// <summary>No sound is made: each Play is printed, and playing lasts the clip's length.</summary>
    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;

        public bool isPlaying => _playing && clip != null && !Destroyed && (loop || Engine.RealTime - _startTime < clip.length);

        public void Play()
        {
            if (clip == null) return;
            _playing = true;
            _startTime = Engine.RealTime;
            Engine.Print($"sound: {name} loop={loop} volume={volume.ToString(CultureInfo.InvariantCulture)}");
        }

        public void Stop() => _playing = false;
    }

    /// <summary>Keeps its parameters and speed; no clip is played.</summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        public float speed { get; set; } = 1;
        /// <summary>
        /// The stub stores any name; Unity's SetBool logs a warning for a parameter the controller
        /// does not have.
        /// </summary>
        public void SetBool(string name, bool value) => Bools[name] = value;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isStopped => !isPlaying && !isPaused;
        /// <summary>
        /// Play, Stop and Pause act on this system alone and emit no particles; Unity's versions
        /// include child systems by default.
        /// </summary>
        public void Play() { isPlaying = true; isPaused = false; }
        public void Stop() { isPlaying = false; isPaused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Camera : Behaviour
    {
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point in the rect's local space (screen pixels are world units here).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The stub ignores cam and always returns true; Unity projects through cam for
            // camera-space canvases and returns false when the point's ray misses the rect's
            // plane.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}
