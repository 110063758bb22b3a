// Stand-in for Unity's AudioClip and AudioSource, written for this project (Unity is not available here).
// No sound is made; the source keeps what it was told to play so a host can read it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        // As Unity's AudioClip.Create: a clip of lengthSamples samples at frequency Hz.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float time;
        public bool isPlaying { get; private set; }

        // Host-facing: every clip started by Play or PlayOneShot, in order.
        public List<AudioClip> PlayedClips = new List<AudioClip>();

        public void Play()
        {
            if (clip == null) return;
            time = 0f;
            isPlaying = true;
            PlayedClips.Add(clip);
        }
        public void Stop() { isPlaying = false; time = 0f; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { if (clip != null) isPlaying = true; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            PlayedClips.Add(clip);
        }

        // A clip with a known length stops at its end unless it loops (audio runs on unscaled time).
        void Update()
        {
            if (!isPlaying || clip == null || clip.length <= 0f) return;
            time += Time.unscaledDeltaTime * pitch;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }

        void OnDisable() { Stop(); }
    }
}
