// Unity engine stand-in: the built-in components (animation, navigation, physics, rendering, audio).
// There are no assets, navmesh, physics or renderer: the host sets what they would report.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string tag;
        public float length { get; internal set; }
        public bool IsTag(string tag) { return this.tag == tag; }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, float> parameters = new Dictionary<string, float>();
        AnimatorStateInfo state = new AnimatorStateInfo { tag = "", length = 1f };

        public bool applyRootMotion { get; set; } = true;
        /// <summary>The root motion's velocity; there is no animation, so the host sets it.</summary>
        public Vector3 velocity { get; set; }

        public void SetBool(string name, bool value) { parameters[name] = value ? 1f : 0f; }
        /// <summary>
        /// A name that was never set reads as false or 0 here; Unity also logs a warning that the
        /// parameter does not exist.
        /// </summary>
        public bool GetBool(string name) { return GetFloat(name) != 0f; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) ? v : 0f; }
        /// <summary>
        /// Triggers are stored as bools and stay set here, whereas Unity resets a trigger once a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { SetBool(name, true); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return state; }

        /// <summary>Host call: the state now playing, by its tag, and its length in seconds.</summary>
        public void SetState(string tag, float length = 1f) { state = new AnimatorStateInfo { tag = tag, length = length }; }
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += force / mass;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }
    public class CapsuleCollider : Collider { }

    public class Collision
    {
        /// <summary>Host call: the contact with the given object.</summary>
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;

        public AudioClip clip { get; set; }
        /// <summary>Plays in real time for the clip's length.</summary>
        public bool isPlaying { get { return playing && clip && Time.realtimeSinceStartup < startedAt + clip.length; } }

        public void Play()
        {
            playing = true;
            startedAt = Time.realtimeSinceStartup;
        }

        public void Stop() { playing = false; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Every name gives a shader here, while Unity's Shader.Find returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Material(Shader shader) { name = shader.name; }
        public Material(Material source) { name = source.name; color = source.color; }
        public void Lerp(Material start, Material end, float t) { color = Color.Lerp(start.color, end.color, t); }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        [NonSerialized] Material[] instances;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                if (shared.Length == 0) shared = new Material[1];
                shared[0] = value;
                instances = null;
            }
        }

        /// <summary>The renderer's own copies, made on first use; a new array each time, as in Unity.</summary>
        public Material[] materials
        {
            get
            {
                if (instances == null) instances = shared.Select(m => m ? new Material(m) : null).ToArray();
                return (Material[])instances.Clone();
            }
        }

        public Material material
        {
            get { return materials.FirstOrDefault(); }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public enum TextureFormat { ARGB32 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public Vector2 texelSize { get { return new Vector2(1f / width, 1f / height); } }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        internal void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        /// <summary>
        /// Does nothing here; in Unity it uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored; the sprite only keeps its texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class GUITexture : Behaviour
    {
        public Texture texture { get; set; }
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    /// <summary>
    /// The device's Java helper is not here: each static call is recorded and logged.
    /// </summary>
    public class AndroidJavaClass
    {
        public static readonly List<string> calls = new List<string>();
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            var call = className + "." + methodName + "(" + string.Join(", ", args) + ")";
            calls.Add(call);
            Debug.Log("AndroidJavaClass " + call);
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// No navmesh: while enabled and not stopped it walks straight at its destination, up to the
    /// stopping distance.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        bool hasPath, stopped;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public float baseOffset { get; set; }
        public Vector3 destination { get; private set; }

        /// <summary>
        /// Always returns true and has its path at once; Unity computes the path on the navmesh and
        /// returns false when the request fails.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        public void Stop() { stopped = true; }
        public void Resume() { stopped = false; }

        internal void Move(float deltaTime)
        {
            if (!hasPath || stopped) return;
            float left = Vector3.Distance(transform.position, destination) - stoppingDistance;
            if (left > 0f) transform.position = Vector3.MoveTowards(transform.position, destination, Math.Min(speed * deltaTime, left));
        }
    }
}
