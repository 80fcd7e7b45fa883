// Stand-in for the Unity engine: audio, plain. Clips and sources hold what is set on them; a source records
// what it was asked to play, and nothing is heard.
namespace UnityEngine
{
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        bool _playing;

        /// <summary>The last clip given to PlayOneShot, and its volume scale.</summary>
        internal AudioClip LastOneShot { get; private set; }

        internal float LastOneShotVolume { get; private set; }

        /// <summary>Whether the source plays its clip now (Play with a clip, until Stop).</summary>
        public bool isPlaying { get { return _playing; } }

        public void Play() { _playing = clip != null; }

        public void Stop() { _playing = false; }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            LastOneShot = clip;
            LastOneShotVolume = volumeScale;
        }
    }
}
