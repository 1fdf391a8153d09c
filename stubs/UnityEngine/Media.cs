// Stand-in for the Unity engine (not rebuilt): Camera, audio (silent but timed), particles, textures, sprites, WWW.
using System;
using EngineStandIn;

namespace UnityEngine
{
    /// <summary>Screen and world are one plane: the conversions are the identity.</summary>
    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled camera of the loaded objects, or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.LiveComponents())
                {
                    if (c is Camera cam && cam.isActiveAndEnabled) return cam;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    /// <summary>No sound; only the length, so playback can be timed.</summary>
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Silent: Play makes isPlaying true until the clip's length has passed (unscaled time).</summary>
    public sealed class AudioSource : Behaviour
    {
        private float startTime;
        private bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        private float Elapsed => Time.unscaledTime - startTime;

        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null) return false;
                return loop || Elapsed < clip.length;
            }
        }

        public float time
        {
            get
            {
                if (!playing || clip == null || clip.length <= 0) return 0f;
                return loop ? Elapsed % clip.length : Math.Min(Elapsed, clip.length);
            }
            set => startTime = Time.unscaledTime - value;
        }

        public void Play()
        {
            playing = true;
            startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    /// <summary>No particles: Play and Clear do nothing.</summary>
    public sealed class ParticleSystem : Component
    {
        public void Play() { }
        public void Clear() { }
    }

    public enum FilterMode
    {
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    /// <summary>Keeps only the size; LoadImage decodes nothing (no image file exists here).</summary>
    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public bool LoadImage(byte[] data) => true;

        public void Apply() { }
        public void Compress(bool highQuality) { }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { rect = rect, name = texture.name };
        }
    }

    /// <summary>No web access: done at once, with an error.</summary>
    public sealed class WWW : CustomYieldInstruction
    {
        public WWW(string url) { }

        public bool isDone => true;
        public string error => "WWW is not available in the engine stand-in";
        public Texture2D texture => null;
        public override bool keepWaiting => false;

        public void LoadImageIntoTexture(Texture2D tex) { }
    }
}
