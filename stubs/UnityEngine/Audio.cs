// Stand-in for the Unity engine (not this project's): clips loaded from WAV files, audio sources
// that keep their settings (there is no sound device), the listener, and PlayerPrefs in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// The WAV file Resources/path.wav under the working directory as an AudioClip, or null.
        /// </summary>
        public static Object Load(string path)
        {
            var file = Path.Combine("Resources", path + ".wav");
            if (!File.Exists(file))
                return null;
            return new AudioClip(Path.GetFileName(path), File.ReadAllBytes(file));
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; }

        /// <summary>
        /// Reads the length from the RIFF header: the data chunk's size over the fmt chunk's byte rate.
        /// </summary>
        internal AudioClip(string name, byte[] wav)
        {
            this.name = name;
            int byteRate = 0;
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
            {
                var id = Encoding.ASCII.GetString(wav, i, 4);
                if (id == "fmt ")
                    byteRate = BitConverter.ToInt32(wav, i + 16);
                else if (id == "data")
                    length = BitConverter.ToInt32(wav, i + 4) / (float)byteRate;
            }
        }
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
    }

    public sealed class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1;
        public float pitch = 1;
        public float spatialBlend;
        public float dopplerLevel = 1;
        public float minDistance = 1;
        public float maxDistance = 500;
        public bool ignoreListenerPause;
        public bool ignoreListenerVolume;
        public AudioRolloffMode rolloffMode;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
        public static bool pause;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value)
        {
            _ints[key] = value;
        }

        public static int GetInt(string key, int defaultValue) => _ints.TryGetValue(key, out var value) ? value : defaultValue;
    }
}
