// Stand-in for the Unity engine: sprites, renderers, cameras, particles, audio and meshes are plain
// objects that keep what is set; nothing is drawn or heard.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// The camera's enabled flag is not checked; Unity's Camera.main gives the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color colorMin;
            public Color colorMax;
        }

        // A view on the system's settings: what is set on it is set on the system.
        public struct MainModule
        {
            internal ParticleSystem system;

            public MinMaxGradient startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }

            public float simulationSpeed
            {
                get { return system.simulationSpeed; }
                set { system.simulationSpeed = value; }
            }

            public float startLifetimeMultiplier
            {
                get { return system.startLifetime; }
                set { system.startLifetime = value; }
            }
        }

        [SerializeField] MinMaxGradient startColor = new MinMaxGradient { colorMin = Color.white, colorMax = Color.white };
        [SerializeField] float simulationSpeed = 1f;
        [SerializeField] float startLifetime = 1f;

        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule { system = this };
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object
    {
        public float length { get; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;
        float playingUntil = -1f;

        // Playing lasts the clip's length after Play.
        public bool isPlaying => clip != null && Time.realtimeSinceStartup < playingUntil;

        /// <summary>
        /// Playing time is the clip's length whatever the pitch; in Unity pitch changes playback
        /// speed and so how long the clip plays.
        /// </summary>
        public void Play() => playingUntil = Time.realtimeSinceStartup + (clip != null ? clip.length : 0f);
        public void Stop() => playingUntil = -1f;
    }
}
