// Stand-in of the Unity engine: audio data holders (AudioSource, AudioClip); nothing sounds.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public enum AudioVelocityUpdateMode
    {
        Auto = 0,
        Fixed = 1,
        Dynamic = 2
    }

    // Keeps its settings; a played clip counts as playing for its length (or until stopped when looping).
    public class AudioSource : Behaviour
    {
        internal bool m_Playing;
        internal float m_StartTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool bypassEffects { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public AudioRolloffMode rolloffMode { get; set; }
        public float spread { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public float time { get; set; }
        public int timeSamples { get; set; }

        public bool isPlaying => m_Playing && clip != null && (loop || Time.time - m_StartTime < clip.length);

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.time - time;
        }

        public void Pause()
        {
            if (m_Playing) time = Time.time - m_StartTime;
            m_Playing = false;
        }

        public void Stop()
        {
            m_Playing = false;
            time = 0f;
        }

        public void PlayOneShot(AudioClip clip) { }

        /// <summary>
        /// Does nothing here, unlike Unity, which creates a temporary object with an AudioSource
        /// that plays the clip at the position and is destroyed when it ends.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }
}
