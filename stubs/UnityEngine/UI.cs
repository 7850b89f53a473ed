// Stand-in for the Unity engine: UI, renderers, assets, camera, particles and sound. Nothing is drawn
// or heard: sounds print a line, and the host prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A UI transform: anchoredPosition is the local x and y; on the overlay canvas world units are
    /// screen pixels.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPos.x, localPos.y); }
            set { localPos = new Vector3(value.x, value.y, localPos.z); }
        }

        public Rect rect
        {
            // The rect is always centred, as if the pivot were (0.5, 0.5). Unity's rect follows
            // the RectTransform's pivot.
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }

        internal override void CopyFrom(Transform source)
        {
            base.CopyFrom(source);
            if (source is RectTransform r)
            {
                sizeDelta = r.sizeDelta;
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>For an overlay canvas: the screen point in the rect's local space.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            localPoint = new Vector2(p.x, p.y);
            // The camera argument is ignored and true is always returned. Unity returns false when
            // the point cannot be mapped onto the rect's plane.
            return true;
        }
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
        readonly int width;
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        /// <summary>
        /// This is empty and nothing is uploaded, whereas Unity copies the pixels to the GPU here.
        /// </summary>
        public void Apply()
        {
        }
    }

    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The texture, rect and pivot are ignored, and a blank sprite is returned.
            return new Sprite();
        }
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public sealed class Material : Object
    {
        public Color color = Color.white;

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }

        internal Material()
        {
            name = "Default-Material";
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool instanced;

        /// <summary>Makes this renderer's own copy of the material on first use, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    instanced = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public sealed class ParticleSystem : Component
    {
        public float duration = 5;
        public bool loop = true;
        public bool playOnAwake = true;
        public Color startColor = Color.white;
        bool playing;
        double started;

        /// <summary>A non-looping system stops at the end of its current cycle.</summary>
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && Time.timeAsDouble - started >= duration * Math.Max(1, Math.Ceiling((Time.timeAsDouble - started) / duration - 1e-6)))
                {
                    playing = false;
                }
                return playing;
            }
        }

        public float time
        {
            set { started = Time.timeAsDouble - value; }
        }

        public void Play()
        {
            if (!isPlaying)
            {
                playing = true;
                started = Time.timeAsDouble;
            }
        }

        public void Stop()
        {
            playing = false;
        }

        internal override void EngineEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        internal override void EngineDisable()
        {
            Stop();
        }
    }

    /// <summary>A named blank placeholder.</summary>
    public sealed class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Only the name is kept. The length, channels and frequency, which Unity uses to
            // allocate samples, are ignored.
            return new AudioClip { name = name };
        }
    }

    /// <summary>Prints a line for each sound it starts.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1;
        public float time;
        bool playing;

        public bool isPlaying
        {
            // A clip has no length here, so a started sound stays playing until Stop is called or
            // the source is disabled. In Unity, isPlaying turns false when a non-looping clip
            // ends.
            get { return playing && isActiveAndEnabled; }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = true;
            Console.WriteLine(loop ? "music " + clip.name : "sound " + clip.name + " " + Format(volume));
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1)
        {
            if (oneShot == null)
            {
                return;
            }
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            Console.WriteLine("sound " + oneShot.name + " " + Format(volume * volumeScale));
        }

        static string Format(float v)
        {
            return v.ToString("0.###", CultureInfo.InvariantCulture);
        }

        internal override void EngineEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        internal override void EngineDisable()
        {
            playing = false;
        }
    }

    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1
    }

    /// <summary>A perspective camera, 60 degrees high, on a 1280x720 screen.</summary>
    public sealed class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera cam in FindObjectsOfType<Camera>())
                {
                    if (cam.enabled && cam.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = 360f / Mathf.Tan(30 * Mathf.Deg2Rad);
            float z = Mathf.Abs(p.z) < 1e-5f ? 1e-5f : p.z;
            return new Vector3(640 + p.x / z * focal, 360 + p.y / z * focal, p.z);
        }
    }

    public enum ScaleMode
    {
        StretchToFill = 0
    }

    /// <summary>Immediate-mode GUI: labels are kept for the screen print of the frame.</summary>
    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();

        public static void Label(Rect position, string text)
        {
            labels.Add(text);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public sealed class Text : Graphic
    {
        public string text = string.Empty;
    }

    public sealed class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Persistent calls are what a scene binds (a target, a public method name and an optional
    /// object argument); listeners are added in code.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [SerializeField]
        List<PersistentCall> calls = new List<PersistentCall>();

        [NonSerialized]
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        /// <summary>Binds a call as a scene would.</summary>
        public void AddPersistentCall(Object target, string methodName, Object argument = null)
        {
            calls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        public void Invoke()
        {
            foreach (PersistentCall call in calls.ToArray())
            {
                if (call.target == null)
                {
                    continue;
                }
                MethodInfo m = call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public);
                m.Invoke(call.target, m.GetParameters().Length == 1 ? new object[] { call.argument } : null);
            }
            foreach (UnityAction listener in listeners.ToArray())
            {
                listener();
            }
        }

        [Serializable]
        class PersistentCall
        {
            public Object target;
            public string methodName;
            public Object argument;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface ICancelHandler : IEventSystemHandler
    {
        void OnCancel(BaseEventData eventData);
    }
}
