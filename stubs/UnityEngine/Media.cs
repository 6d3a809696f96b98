// Stands in for Unity's media types: textures and sprites, materials and meshes, audio clips and
// sources, the Animator and legacy Animation, particle systems and WWW. Nothing is drawn or heard:
// each type remembers what was asked of it (what plays, which one-shots were played, animator
// parameters and states) so a test can read it back. Time does not move animations by itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    // Textures, sprites, materials, meshes ------------------------------------------------------

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum TextureWrapMode { Clamp = 1 }

    public class Texture : Object
    {
        internal int texWidth, texHeight;
        internal Texture() { }
        public virtual int width => texWidth;
        public virtual int height => texHeight;
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>Size and format only; every pixel is blank (transparent black, or black without alpha).</summary>
    public class Texture2D : Texture
    {
        TextureFormat textureFormat;

        Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width < 0 || height < 0) throw new ArgumentException("Texture dimensions must not be negative.");
            texWidth = width;
            texHeight = height;
            this.textureFormat = textureFormat;
        }

        /// <summary>Reads from the screen, which holds no image here: the pixels stay blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            if (source.x < 0 || source.y < 0 || source.xMax > Screen.width || source.yMax > Screen.height)
                Debug.LogError("Trying to read pixel out of bounds");
        }
        public void Apply() { }

        /// <summary>A valid PNG of the texture's size: 8-bit RGB for RGB24, else RGBA.</summary>
        public byte[] EncodeToPNG()
        {
            bool alpha = textureFormat != TextureFormat.RGB24;
            int rowBytes = texWidth * (alpha ? 4 : 3) + 1; // filter byte 0, then blank pixels
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Fastest, true))
            {
                var row = new byte[rowBytes];
                for (int y = 0; y < texHeight; y++) z.Write(row, 0, rowBytes);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            Png.WriteInt(header, 0, texWidth);
            Png.WriteInt(header, 4, texHeight);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            Png.WriteChunk(png, "IHDR", header);
            Png.WriteChunk(png, "IDAT", data.ToArray());
            Png.WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        /// <summary>Takes the size of PNG data (the pixels stay blank); false if it is not a PNG.</summary>
        internal bool LoadPng(byte[] data)
        {
            if (!Png.TryReadSize(data, out int w, out int h)) return false;
            texWidth = w;
            texHeight = h;
            textureFormat = TextureFormat.RGBA32;
            return true;
        }
    }

    static class Png
    {
        static readonly uint[] table = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();

        static uint Crc(byte[] bytes, uint crc = 0xFFFFFFFFu)
        {
            foreach (byte b in bytes) crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc;
        }

        internal static void WriteInt(byte[] buffer, int at, int value)
        {
            buffer[at] = (byte)(value >> 24); buffer[at + 1] = (byte)(value >> 16);
            buffer[at + 2] = (byte)(value >> 8); buffer[at + 3] = (byte)value;
        }

        internal static void WriteChunk(Stream s, string type, byte[] data)
        {
            var b = new byte[4];
            WriteInt(b, 0, data.Length);
            s.Write(b);
            byte[] name = Encoding.ASCII.GetBytes(type);
            s.Write(name);
            s.Write(data);
            WriteInt(b, 0, (int)~Crc(data, Crc(name)));
            s.Write(b);
        }

        static int ReadInt(byte[] d, int at) => (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];

        internal static bool TryReadSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (d == null || d.Length < 24 || !d.Take(8).SequenceEqual(signature) || Encoding.ASCII.GetString(d, 12, 4) != "IHDR") return false;
            width = ReadInt(d, 16);
            height = ReadInt(d, 20);
            return width > 0 && height > 0;
        }
    }

    public sealed class Sprite : Object
    {
        Texture2D spriteTexture;
        Rect spriteRect;
        Vector2 spritePivot;
        float spritePixelsPerUnit = 100f;

        Sprite() { }

        public Texture2D texture => spriteTexture;
        public Rect rect => spriteRect;

        /// <summary>The pivot is given normalised (0.5, 0.5 is the centre); a rect outside the texture gives null.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height +
                               ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            return new Sprite
            {
                spriteTexture = texture, spriteRect = rect, spritePixelsPerUnit = pixelsPerUnit,
                spritePivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = ""
            };
        }
    }

    public class Material : Object
    {
        internal Material() { }
    }

    public sealed class Mesh : Object
    {
        Vector3[] meshVertices = Array.Empty<Vector3>();
        int[] meshTriangles = Array.Empty<int>();
        Bounds meshBounds;

        public Mesh() { name = ""; }

        /// <summary>Copies in and out, as Unity's do.</summary>
        public Vector3[] vertices { get => (Vector3[])meshVertices.Clone(); set => meshVertices = (Vector3[])(value ?? Array.Empty<Vector3>()).Clone(); }
        public int[] triangles
        {
            get => (int[])meshTriangles.Clone();
            set
            {
                value ??= Array.Empty<int>();
                if (value.Length % 3 != 0) { Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3."); return; }
                if (value.Any(i => i < 0 || i >= meshVertices.Length)) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return; }
                meshTriangles = (int[])value.Clone();
            }
        }

        public void RecalculateNormals() { }
        public void RecalculateBounds()
        {
            if (meshVertices.Length == 0) { meshBounds = default; return; }
            var b = new Bounds(meshVertices[0], Vector3.zero);
            foreach (Vector3 v in meshVertices) b.Encapsulate(v);
            meshBounds = b;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh filterMesh;
        public Mesh mesh { get => filterMesh; set => filterMesh = value; }
    }

    public class Renderer : Component
    {
        Material rendererMaterial;
        public Material material { get => rendererMaterial; set => rendererMaterial = value; }
    }

    public sealed class MeshRenderer : Renderer { }

    // Audio --------------------------------------------------------------------------------------

    public sealed class AudioClip : Object
    {
        int clipSamples, clipChannels = 1, clipFrequency = 44100;

        AudioClip() { }

        /// <summary>In seconds: 0 for a placeholder clip (one not handed in by the host).</summary>
        public float length => clipFrequency > 0 ? (float)clipSamples / clipFrequency : 0f;

        /// <summary>How a host makes a clip of a given length: lengthSamples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("Length, channels and frequency must be positive.");
            return new AudioClip { name = name, clipSamples = lengthSamples, clipChannels = channels, clipFrequency = frequency };
        }
    }

    /// <summary>
    /// Play() plays the clip until Stop(); a non-looping clip with a length stops after that many
    /// unscaled seconds (a placeholder clip, length 0, plays until stopped). isPlaying is false
    /// while the source is disabled, inactive or destroyed. One-shots are kept in playedOneShots.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        AudioClip sourceClip;
        bool sourceLoop;
        [NonSerialized] bool playing;
        [NonSerialized] float playedAt, oneShotsEndAt;
        [NonSerialized] List<AudioClip> oneShots;

        public AudioClip clip { get => sourceClip; set => sourceClip = value; }
        public bool loop { get => sourceLoop; set => sourceLoop = value; }

        /// <summary>Not Unity's: every clip passed to PlayOneShot, in order.</summary>
        public List<AudioClip> playedOneShots => oneShots ??= new List<AudioClip>();

        public bool isPlaying
        {
            get
            {
                if (!Alive(this) || !isActiveAndEnabled) return false;
                if (Time.unscaledTime < oneShotsEndAt) return true;
                if (!playing || sourceClip == null) return false;
                return sourceLoop || sourceClip.length <= 0f || Time.unscaledTime - playedAt < sourceClip.length;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playing = sourceClip != null;
            playedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
            oneShotsEndAt = 0f;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playedOneShots.Add(clip);
            oneShotsEndAt = Math.Max(oneShotsEndAt, Time.unscaledTime + clip.length);
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        static AudioListener() { EngineLoop.Resetting += () => volume = 1f; }
    }

    // Animator -----------------------------------------------------------------------------------

    /// <summary>Which state Animator.Play last asked for; no state machine runs.</summary>
    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float startTime;

        /// <summary>Matches the state's name alone or with its layer ("Base Layer.Name").</summary>
        public bool IsName(string name) => stateName != null && (name == stateName || name == "Base Layer." + stateName);
    }

    /// <summary>
    /// Parameters exist once set (no controller declares them). Play(stateName) is remembered for
    /// GetCurrentAnimatorStateInfo.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        [Serializable]
        struct Parameter { public string name; public float value; }

        List<Parameter> parameters = new List<Parameter>();
        float animatorSpeed = 1f;
        [NonSerialized] AnimatorStateInfo current;

        public float speed { get => animatorSpeed; set => animatorSpeed = value; }

        float Get(string name) => parameters.FirstOrDefault(p => p.name == name).value;
        void Set(string name, float value)
        {
            int i = parameters.FindIndex(p => p.name == name);
            var p = new Parameter { name = name, value = value };
            if (i < 0) parameters.Add(p); else parameters[i] = p;
        }

        public void SetBool(string name, bool value) => Set(name, value ? 1f : 0f);
        public bool GetBool(string name) => Get(name) != 0f;
        public void SetFloat(string name, float value) => Set(name, value);
        public float GetFloat(string name) => Get(name);

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            current = new AnimatorStateInfo { stateName = stateName, startTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime };

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => current;
    }

    // Legacy Animation ---------------------------------------------------------------------------

    public enum WrapMode { Default = 0, Loop = 2 }

    public sealed class AnimationClip : Object
    {
        float clipLength;
        WrapMode clipWrapMode;

        public AnimationClip() { name = ""; }
        /// <summary>Settable here (read-only in Unity) so a host can give a clip its length in seconds.</summary>
        public float length { get => clipLength; set => clipLength = value; }
        public WrapMode wrapMode { get => clipWrapMode; set => clipWrapMode = value; }
    }

    /// <summary>A state of an Animation; its length and wrap mode come from the clip of the same name.</summary>
    public sealed class AnimationState
    {
        readonly Animation owner;
        WrapMode? stateWrapMode;
        float normalized;
        internal bool playing;

        internal AnimationState(Animation owner, string name) { this.owner = owner; this.name = name; }

        public string name { get; set; }
        public AnimationClip clip => owner.GetClip(name);
        public float length => clip != null ? clip.length : 0f;
        public WrapMode wrapMode { get => stateWrapMode ?? clip?.wrapMode ?? WrapMode.Default; set => stateWrapMode = value; }
        public float normalizedTime { get => normalized; set => normalized = value; }
    }

    /// <summary>
    /// States are made on demand by the indexer and by Play(name). Playing a state stops the others;
    /// Stop() stops and rewinds all. Time does not advance states; Sample() applies nothing.
    /// </summary>
    public sealed class Animation : Behaviour
    {
        AnimationClip defaultClip;
        List<AnimationClip> clips = new List<AnimationClip>();
        [NonSerialized] Dictionary<string, AnimationState> states;

        Dictionary<string, AnimationState> States => states ??= new Dictionary<string, AnimationState>();

        public AnimationClip clip { get => defaultClip; set => defaultClip = value; }

        public AnimationState this[string name]
        {
            get
            {
                if (!States.TryGetValue(name, out AnimationState state)) States[name] = state = new AnimationState(this, name);
                return state;
            }
        }

        public AnimationClip GetClip(string name) =>
            clips.FirstOrDefault(c => c != null && c.name == name) ?? (defaultClip != null && defaultClip.name == name ? defaultClip : null);

        public bool IsPlaying(string name) => Alive(this) && isActiveAndEnabled && States.TryGetValue(name, out AnimationState s) && s.playing;

        public bool Play() => defaultClip != null && Play(defaultClip.name);
        public bool Play(string animation)
        {
            if (!isActiveAndEnabled) return false;
            AnimationState state = this[animation];
            foreach (AnimationState other in States.Values)
                if (other != state) { other.playing = false; other.normalizedTime = 0f; }
            state.playing = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in States.Values) { s.playing = false; s.normalizedTime = 0f; }
        }

        public void Sample() { }
    }

    // Particles ----------------------------------------------------------------------------------

    /// <summary>
    /// Emits nothing. Play() starts the system and its children; a looping system plays until
    /// Stop(), a non-looping one for duration + startLifetime seconds of game time.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        float duration = 5f, startLifetime = 5f;
        bool looping = true;
        MinMaxGradient startColor = new MinMaxGradient(Color.white);
        [NonSerialized] bool playing;
        [NonSerialized] float playedAt;

        public MainModule main => new MainModule(this);

        public bool isPlaying =>
            playing && Alive(this) && gameObject.activeInHierarchy && (looping || Time.time - playedAt < duration + startLifetime);

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
                if (!ps.isPlaying) { ps.playing = true; ps.playedAt = Time.time; }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) ps.playing = false;
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get => system.duration; set => system.duration = value; }
            public float startLifetimeMultiplier { get => system.startLifetime; set => system.startLifetime = value; }
            public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value; }
        }

        public struct MinMaxGradient
        {
            Color gradientColor;
            public MinMaxGradient(Color color) { gradientColor = color; }
        }
    }

    // WWW ----------------------------------------------------------------------------------------

    /// <summary>Fetches the URL at once, synchronously, so it is done before it is yielded.</summary>
    public sealed class WWW : CustomYieldInstruction
    {
        static HttpClient client;
        readonly byte[] data = Array.Empty<byte>();

        public WWW(string url)
        {
            try
            {
                client ??= new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
                using HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url));
                var body = new MemoryStream();
                response.Content.ReadAsStream().CopyTo(body);
                data = body.ToArray();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
        }

        public bool isDone => true;
        public override bool keepWaiting => !isDone;
        /// <summary>Null on success; the failure's message, or the status ("404 Not Found") for a non-success status.</summary>
        public string error { get; }
        public string text
        {
            get
            {
                int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, bom, data.Length - bom);
            }
        }

        /// <summary>Gives the texture the size of PNG data; leaves it as it is for anything else.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            texture.LoadPng(data);
        }
    }
}
