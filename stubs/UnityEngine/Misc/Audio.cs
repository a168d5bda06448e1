// Stand-in for the Unity engine: AudioSource and AudioListener (no sound; the play state is kept).
using System;

namespace UnityEngine
{
    public partial class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;

        public AudioClip clip { get; set; }
        public bool isPlaying => playing;

        public void Play() => playing = clip != null;
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public partial class AudioListener : Behaviour { }
}
