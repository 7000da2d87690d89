// Part of the engine stand-in (stubs/UnityEngine): renderers, cameras, sound, animation and
// particles. Nothing is drawn or heard: each keeps the state the scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material materialValue;

        public Material material
        {
            get
            {
                // A blank Material is made on first read here, whereas Unity gives an instance
                // copied from the renderer's shared material.
                if (materialValue == null)
                    materialValue = new Material();
                return materialValue;
            }
            set { materialValue = value; }
        }

    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// A line through the points set, which the scripts place and read back.
    /// </summary>
    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        private float aspectValue = -1f;

        /// <summary>
        /// The screen's width over height until a script sets it.
        /// </summary>
        public float aspect
        {
            get { return aspectValue > 0f ? aspectValue : Screen.width * 1f / Screen.height; }
            set { aspectValue = value; }
        }

        /// <summary>
        /// The first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                        return c;
                }
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        public static Camera[] allCameras
        {
            get { return Array.ConvertAll(FindObjectsOfType(typeof(Camera)), o => (Camera)o); }
        }

        private Vector2 HalfSize(float distance)
        {
            float halfHeight = orthographic ? orthographicSize : distance * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        /// <summary>
        /// The world point at the screen pixel, z in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfSize(position.z);
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * half.x, (position.y / Screen.height * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfSize(local.z);
            return new Vector3((local.x / half.x + 1f) * 0.5f * Screen.width, (local.y / half.y + 1f) * 0.5f * Screen.height, local.z);
        }

    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Seconds; the stand-in's clips are a second long unless the host says otherwise.
        /// </summary>
        public float length = 1f;
    }

    /// <summary>
    /// Plays nothing aloud: keeps the names of the clips it was asked to play, in order.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public readonly List<string> played = new List<string>();
        private float playTime = -1f;

        public bool isPlaying
        {
            get { return playTime >= 0f && (loop || clip != null && playTime < clip.length); }
        }

        public void Play()
        {
            playTime = 0f;
            if (clip != null)
                played.Add(clip.name);
        }

        public void Stop()
        {
            playTime = -1f;
        }

        public void Pause()
        {
            // Pause is the same as Stop in this stub and drops the play position, whereas Unity
            // keeps the position of a paused source so that it can resume.
            playTime = -1f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            // volumeScale is ignored here, whereas Unity scales the one-shot's loudness by it.
            if (clip != null)
                played.Add(clip.name);
        }

        internal void Advance(float dt)
        {
            if (playTime >= 0f)
                playTime += dt;
        }

    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class AnimationState
    {
        public string name;
        public float length;
        public float speed = 1f;
        public float time;
        public WrapMode wrapMode;
        public bool enabled;

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal AnimationState Clone()
        {
            return (AnimationState)MemberwiseClone();
        }
    }

    /// <summary>
    /// Plays its states for their length: a state ends when it reaches the end unless it loops.
    /// Each state the scripts name is a second long.
    /// </summary>
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                // An unknown name gets a new one-second state here, whereas Unity's indexer gives
                // null for a name with no clip.
                if (!states.TryGetValue(name, out state))
                {
                    state = new AnimationState();
                    state.name = name;
                    state.length = 1f;
                    states[name] = state;
                }
                return state;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states.Values)
                {
                    if (s.enabled)
                        return true;
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state;
            return states.TryGetValue(name, out state) && state.enabled;
        }

        /// <summary>
        /// Plays the state alone, from where its time stands, or from the start once it has ended.
        /// </summary>
        public bool Play(string name)
        {
            AnimationState state = this[name];
            foreach (AnimationState s in states.Values)
                s.enabled = false;
            if (state.time >= state.length || state.time < 0f)
                state.time = 0f;
            state.enabled = true;
            // This is always true in this stub, unlike Unity, which gives false when the animation
            // cannot be played.
            return true;
        }

        public void CrossFade(string name)
        {
            // This switches at once, whereas Unity blends from the playing states over a fade
            // length.
            Play(name);
        }

        public void Stop()
        {
            foreach (AnimationState s in states.Values)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        internal void Advance(float dt)
        {
            foreach (AnimationState s in states.Values)
            {
                if (!s.enabled)
                    continue;
                s.time += dt * s.speed;
                if (s.time < s.length)
                    continue;
                // PingPong wraps back to the start like Loop here, whereas Unity plays it forward
                // and then back.
                if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong)
                    s.time = Mathf.Repeat(s.time, s.length);
                else
                {
                    s.time = s.length;
                    s.enabled = false;
                }
            }
        }

        internal override void CopyTo(Component copy, Func<object, object> remap)
        {
            foreach (KeyValuePair<string, AnimationState> pair in states)
                ((Animation)copy).states[pair.Key] = pair.Value.Clone();
        }
    }

    /// <summary>
    /// Emits for its duration, each particle living startLifetime seconds; it is alive while it
    /// plays or while particles remain, and never dies while it loops.
    /// </summary>
    public class ParticleSystem : Component
    {
        public bool loop = true;
        public float duration = 5f;
        public float startLifetime = 5f;
        public bool playOnAwake = true;
        [NonSerialized]
        private float time = -1f;
        [NonSerialized]
        private bool started;

        public bool isPlaying { get { return time >= 0f && (loop || time < duration); } }

        public void Play()
        {
            time = 0f;
            started = true;
        }

        public bool IsAlive(bool withChildren)
        {
            if (time >= 0f && (loop || time < duration + startLifetime))
                return true;
            if (withChildren)
            {
                foreach (Transform child in transform)
                {
                    ParticleSystem p = child.GetComponent<ParticleSystem>();
                    if (p != null && p.IsAlive(true))
                        return true;
                }
            }
            return false;
        }

        internal void Advance(float dt)
        {
            if (!started && playOnAwake)
                Play();
            if (time >= 0f)
                time += dt;
        }

    }

    /// <summary>
    /// A bridge to the Java side: a class name the host registered, whose object's public members
    /// the scripts call by name.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        internal object target;

        internal AndroidJavaObject(object target)
        {
            this.target = target;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            System.Reflection.PropertyInfo p = target.GetType().GetProperty(fieldName);
            object value = p != null ? p.GetValue(target, null) : target.GetType().GetField(fieldName).GetValue(target);
            return Wrap<T>(value);
        }

        private object Invoke(string methodName, object[] args)
        {
            System.Reflection.MethodInfo m = target.GetType().GetMethod(methodName, Array.ConvertAll(args, a => a.GetType()));
            if (m == null)
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
            return m.Invoke(target, args);
        }

        private static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(value);
            return (T)value;
        }

        /// <summary>
        /// This releases nothing here, whereas Unity's Dispose frees the underlying Java reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(Host.JavaClass(className))
        {
        }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message)
            : base(message)
        {
        }
    }
}
