// Stand-in for Unity's UnityEngine assets and inert engine components: audio, textures, materials, meshes, renderers, particles, camera, canvas.
using System;
using UnityEngine.Audio;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public bool preloadAudioData { get; private set; } = true;
        public float length { get; private set; }
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency, preloadAudioData = !stream };
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        /// <summary>
        /// After Play, isPlaying stays true until Stop, whatever the clip's length. Unity turns it
        /// false when a non-looping clip ends, and PlayOneShot here plays nothing.
        /// </summary>
        public bool isPlaying => _playing && clip != null;
        public void Play() => _playing = true;
        public void Stop() => _playing = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class Sprite : Object { }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>Keeps the bytes; a PNG also sets width and height from its header.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            bytes = data;
            // Only a PNG header sets width and height here, read from its fixed byte offsets. Any
            // other data, such as JPG, keeps the bytes but leaves the size unchanged, while Unity
            // decodes JPG too.
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return true;
        }
        public byte[] bytes { get; private set; }
    }

    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { renderQueue = source.renderQueue; }
        public int renderQueue { get; set; } = -1;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;
        public Mesh mesh { get => _mesh ?? (_mesh = new Mesh()); set => _mesh = value; }
    }

    public class Renderer : Component
    {
        private Material _material;
        public bool enabled { get; set; } = true;
        public Material material { get => _material ?? (_material = new Material()); set => _material = value; }
        public string sortingLayerName { get; set; } = "Default";
        public ShadowCastingMode shadowCastingMode { get; set; }
        public bool useLightProbes { get; set; } = true;
        public ReflectionProbeUsage reflectionProbeUsage { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetPositions(Vector3[] positions) { }
    }

    /// <summary>Inert: plays nothing; reports stopped with no live particles, so effects finish at once.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying => false;
        public bool isStopped => true;
        public int particleCount => 0;
        public float duration { get; set; }
        public float startLifetime { get; set; }
        public float startDelay { get; set; }
        public void Play(bool withChildren = true) { }
        public void Stop(bool withChildren = true) { }
        public void Clear(bool withChildren = true) { }
        public void Simulate(float t, bool withChildren = true) { }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the screen position unchanged, with no projection through the camera as Unity
        /// does.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
        public bool interactable { get; set; } = true;
    }

    public class Collider : Component
    {
    }
}
