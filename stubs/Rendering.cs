// Stand-in of Unity's camera, animation, sprites and audio: nothing is drawn or heard; the camera
// maps between world and screen as an orthographic camera does, the animator remembers the state
// it plays, and the audio source records what it plays so the host can show it.
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 10;
        [SerializeField] private int m_PixelWidth = 1920;
        [SerializeField] private int m_PixelHeight = 1080;

        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public int pixelWidth { get => m_PixelWidth; set => m_PixelWidth = value; }
        public int pixelHeight { get => m_PixelHeight; set => m_PixelHeight = value; }

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main =>
            Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        private float UnitsPerPixel => 2 * m_OrthographicSize / m_PixelHeight;

        /// <summary>
        /// Camera rotation and viewport rect are ignored in this stub, which maps as an unrotated
        /// orthographic camera would, while Unity applies the camera's full transform.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 eye = transform.position;
            return new Vector3((world.x - eye.x) / UnitsPerPixel + m_PixelWidth / 2f,
                (world.y - eye.y) / UnitsPerPixel + m_PixelHeight / 2f, world.z - eye.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 eye = transform.position;
            return new Vector3((screen.x - m_PixelWidth / 2f) * UnitsPerPixel + eye.x,
                (screen.y - m_PixelHeight / 2f) * UnitsPerPixel + eye.y, screen.z + eye.z);
        }
    }

    public class AnimationClip : Object
    {
        [SerializeField] private float m_Length;

        public float length { get => m_Length; set => m_Length = value; }
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField] private AnimationClip[] m_Clips = new AnimationClip[0];

        public AnimationClip[] animationClips => m_Clips;
    }

    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }

        /// <summary>The state last asked for by Play.</summary>
        public string state { get; private set; }

        public void Play(string stateName) => state = stateName;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class AudioClip : Object
    {
        [SerializeField] private float m_Length;

        public float length => m_Length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private bool m_Mute;
        [SerializeField] private float m_Volume = 1;
        [SerializeField] private AudioClip m_Clip;

        public bool mute { get => m_Mute; set => m_Mute = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp(value, 0, 1); }
        public AudioClip clip { get => m_Clip; set => m_Clip = value; }

        public void PlayOneShot(AudioClip clip)
        {
            // Nothing is heard in this stub; the sound is only recorded, and a muted source
            // records too, while Unity plays the clip at the source's volume.
            Recorder.Sounds.Add(name + ": " + clip.name + (m_Mute ? " (muted)" : ""));
        }

        public void Stop() => Recorder.Sounds.Add(name + ": stop");
    }
}
