// Stand-in for Unity's built-in components and assets (not the engine itself): cameras, renderers,
// materials, textures read from PNG bytes, audio clips read from WAV bytes, audio sources that
// remember what they played, colliders and Physics.Raycast for the object under the pointer, and a
// clip-less Animator state machine (a clip's end alpha only).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] public float fieldOfView = 60f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main =>
            Engine.Objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
                .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        Vector3 Direction(Vector3 screen, float depth)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float aspect = Screen.width / (float)Screen.height;
            float nx = screen.x / Screen.width * 2f - 1f, ny = screen.y / Screen.height * 2f - 1f;
            return transform.rotation * new Vector3(nx * tan * aspect * depth, ny * tan * depth, depth);
        }

        public Ray ScreenPointToRay(Vector3 screen) => new Ray(transform.position, Direction(screen, 1f));
        public Vector3 ScreenToWorldPoint(Vector3 screen) => transform.position + Direction(screen, screen.z);
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetTexture(string property, Texture texture) => textures[property] = texture;
        public Texture GetTexture(string property) => textures.TryGetValue(property, out var t) ? t : null;
        public void SetTextureOffset(string property, Vector2 offset) => offsets[property] = offset;
    }

    public class Renderer : Component
    {
        [SerializeField] bool enabledField = true;
        [SerializeField] Material materialField;
        public bool enabled { get => enabledField; set => enabledField = value; }
        /// <summary>Each renderer gets its own material on first use, as Unity's .material does.</summary>
        public Material material { get => materialField ??= new Material(); set => materialField = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public float startWidth, endWidth;
        [SerializeField] Vector3[] positions = new Vector3[2];
        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }
        public void SetPosition(int index, Vector3 p) => positions[index] = p;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    /// <summary>Holds the bytes it was loaded from; width and height come from the PNG header.</summary>
    public class Texture2D : Texture
    {
        byte[] png;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            png = (byte[])data.Clone();
            return true;
        }

        public byte[] EncodeToPNG() => png == null ? new byte[0] : (byte[])png.Clone();
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    /// <summary>Channels and samples come from the WAV header; the samples are read as floats.</summary>
    public class AudioClip : Object
    {
        float[] data = new float[0];
        public int channels { get; private set; } = 1;
        public int samples => data.Length / Math.Max(1, channels);

        internal static AudioClip FromWav(byte[] wav)
        {
            var clip = new AudioClip();
            if (wav == null || wav.Length < 12 || System.Text.Encoding.ASCII.GetString(wav, 0, 4) != "RIFF") return clip;
            int bits = 16;
            for (int pos = 12; pos + 8 <= wav.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(wav, pos, 4);
                int size = BitConverter.ToInt32(wav, pos + 4);
                if (id == "fmt ")
                {
                    clip.channels = BitConverter.ToInt16(wav, pos + 10);
                    bits = BitConverter.ToInt16(wav, pos + 22);
                }
                else if (id == "data")
                {
                    int bytesPer = Math.Max(1, bits / 8);
                    int count = Math.Min(size, wav.Length - pos - 8) / bytesPer;
                    clip.data = new float[count];
                    for (int i = 0; i < count; i++)
                        clip.data[i] = bits == 16 ? BitConverter.ToInt16(wav, pos + 8 + i * 2) / 32768f : (wav[pos + 8 + i] - 128) / 128f;
                }
                pos += 8 + size + (size & 1);
            }
            return clip;
        }

        public bool GetData(float[] target, int offsetSamples)
        {
            Array.Copy(data, offsetSamples * channels, target, 0, Math.Min(target.Length, data.Length - offsetSamples * channels));
            return true;
        }
    }

    /// <summary>Plays nothing; remembers the clip names it was asked to play, for the host and tests.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public readonly List<string> Played = new List<string>();
        public void Play() { isPlaying = clip != null; if (clip != null) Played.Add(clip.name); }
        public void PlayOneShot(AudioClip c) { if (c != null) Played.Add(c.name); }
        public void Stop() => isPlaying = false;
    }

    public class Collider : Component
    {
        [SerializeField] bool enabledField = true;
        public bool enabled { get => enabledField; set => enabledField = value; }
    }
    public class BoxCollider : Collider { }
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>Hits the enabled collider of the object the pointer is over.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            var go = Pointer.WorldHit;
            var collider = go?.GetComponent<Collider>();
            hit = go != null && collider != null
                ? new RaycastHit { collider = collider, transform = go.transform }
                : default;
            return go != null && collider != null;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        public float normalizedTime { get; }
        internal AnimatorStateInfo(string state, float normalizedTime) { this.state = state; this.normalizedTime = normalizedTime; }
        public bool IsName(string name) => state == name || state != null && state.EndsWith("." + name);
    }

    /// <summary>
    /// A state machine without clips. What the scene's controller would hold is set by the host:
    /// the default state, which state a trigger leads to, and clip lengths (1 s unless set).
    /// </summary>
    public class Animator : Behaviour
    {
        [SerializeField] string defaultState = "Default";
        [SerializeField] Dictionary<string, string> transitions = new Dictionary<string, string>();
        [SerializeField] Dictionary<string, float> lengths = new Dictionary<string, float>();
        [SerializeField] Dictionary<string, float> endAlphas = new Dictionary<string, float>();
        string state;
        float seconds;
        float? restAlpha;   // the alpha before a clip set one; written back when the object is enabled again

        /// <summary>Host set-up: the default state, trigger → state pairs, and state clip lengths.</summary>
        public Animator Setup(string defaultState, params (string trigger, string state)[] map)
        {
            this.defaultState = defaultState;
            foreach (var (t, s) in map) transitions[t] = s;
            return this;
        }
        public Animator Length(string state, float clipSeconds) { lengths[state] = clipSeconds; return this; }
        /// <summary>Host set-up: the alpha a state's clip leaves on the object's Graphic or SpriteRenderer when it has run.</summary>
        public Animator Fade(string state, float alpha) { endAlphas[state] = alpha; return this; }

        public string CurrentState => state ?? defaultState;

        float Length(string s) => lengths.TryGetValue(s, out var l) ? l : 1f;

        internal void Restart()
        {
            if (restAlpha is float rest) SetAlpha(rest);
            restAlpha = null;
            state = defaultState;
            seconds = 0;
        }

        internal void Tick(float dt)
        {
            state ??= defaultState;
            bool ends = seconds < Length(state) && seconds + dt >= Length(state);
            seconds += dt;
            if (ends && endAlphas.TryGetValue(state, out var alpha)) SetAlpha(alpha);
        }

        void SetAlpha(float alpha)
        {
            var graphic = GetComponent<UI.Graphic>();
            var sprite = GetComponent<SpriteRenderer>();
            restAlpha ??= graphic?.color.a ?? sprite?.color.a;
            if (graphic != null) graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alpha);
            if (sprite != null) sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
        }

        public void SetTrigger(string trigger)
        {
            state = transitions.TryGetValue(trigger, out var s) ? s : trigger;
            seconds = 0;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            state = stateName;
            seconds = normalizedTime * Length(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo(CurrentState, seconds / Length(CurrentState));
        public bool IsInTransition(int layer) => false;
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        string id { get; }
        string userName { get; }
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    public static class Social
    {
        static ISocialPlatform active;
        /// <summary>Unset, the default local platform.</summary>
        public static ISocialPlatform Active { get => active ??= new LocalPlatform(); set => active = value; }
        public static ILocalUser localUser => Active.localUser;

        /// <summary>Unity's default platform on a device with no social service: sign-in fails.</summary>
        class LocalPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public void Authenticate(Action<bool> callback) => Engine.NextFrame(() => callback(false));
            public string id => "0";
            public string userName => "";
            public bool authenticated => false;
        }
    }
}
