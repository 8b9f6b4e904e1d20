// Stand-in for UnityEngine audio (AudioSource, AudioClip, UnityEngine.Audio mixers): no sound is
// played; playing state, the sounds started (EngineHost.SoundsPlayed) and mixer values are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _volume = 1f;

        public AudioClip clip { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; }

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        // A disabled source, or one on an inactive object, does not play.
        public bool isPlaying => _playing && enabled && gameObject.activeInHierarchy;

        public void Play()
        {
            _playing = enabled && gameObject.activeInHierarchy;
            if (_playing)
            {
                EngineHost.SoundsPlayed.Add(this);
            }
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return _values.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}
