// Stand-in for the Unity engine's audio sources, clips and particle systems: no output, they hold their values.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] float clipLength;
        public AudioClip(string name, float length) { this.name = name; clipLength = length; }
        public float length { get { return clipLength; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [SerializeField] bool playing;
        [SerializeField] float endsAt;

        // True from Play until Stop, or until the clip's length has passed (real time: audio ignores timeScale).
        public bool isPlaying { get { return playing && enabledValue && clip != null && (loop || Time.unscaledTime < endsAt); } }
        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay) { playing = true; endsAt = Time.unscaledTime + delay + (clip != null ? clip.length : 0f); }
        public void PlayOneShot(AudioClip oneShot) { }
        public void Stop() { playing = false; }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startLifetime = 5f;
        [SerializeField] bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Clear() { }
    }
}
