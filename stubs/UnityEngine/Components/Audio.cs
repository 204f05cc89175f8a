// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener, Audio.AudioMixer, Audio.AudioMixerGroup): keeps values, plays nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine {
    public class AudioClip : Object {
        // Seconds; 0 when unknown (a placeholder), then a played clip lasts until stopped.
        public float length;
    }

    public class AudioListener : Behaviour {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public AudioMixerGroup outputAudioMixerGroup;
        public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f;
        public bool loop, mute;
        [NonSerialized] bool tocando;
        [NonSerialized] float fim;

        public bool isPlaying {
            get { return tocando && isActiveAndEnabled && (loop || clip == null || clip.length <= 0f || Time.unscaledTime < fim); }
        }

        public void Play() {
            tocando = true;
            fim = Time.unscaledTime + (clip == null ? 0f : clip.length);
        }
        /// <summary>
        /// Plays nothing and leaves isPlaying as it was, unlike Unity, which plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
        public void Stop() { tocando = false; }

        void OnDisable() { tocando = false; }
    }
}

namespace UnityEngine.Audio {
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object {
        [NonSerialized] Dictionary<string, float> valores = new Dictionary<string, float>();
        /// <summary>
        /// Always true, unlike Unity, which returns false for a name that is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value) { valores[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return valores.TryGetValue(name, out value); }
    }
}
