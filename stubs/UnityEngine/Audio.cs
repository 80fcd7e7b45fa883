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

        /// <summary>Whether the source plays its clip now (Play with a clip, until Stop).</summary>
        public bool isPlaying { get { return _playing; } }

        public void Play() { _playing = clip != null; }

        public void Stop() { _playing = false; }

        /// <summary>Plays the clip once: there is no sound here.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }
}
