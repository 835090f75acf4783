// Stand-in for the Unity engine: Animation with clips and states, AudioSource and AudioClip.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    [System.Serializable]
    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float time;
        public float speed = 1f;
        public WrapMode wrapMode;
        public float length => clip.length;
    }

    // Holds the clips added to it and which one plays; clip time is not advanced.
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_states = new List<AnimationState>();
        AnimationState m_playing;
        public AnimationClip clip;

        public void AddClip(AnimationClip clip, string newName)
        {
            m_states.RemoveAll(s => s.name == newName);
            m_states.Add(new AnimationState { clip = clip, name = newName });
            if (this.clip == null) this.clip = clip;
        }

        public AnimationState this[string name] => m_states.Find(s => s.name == name);
        public IEnumerator GetEnumerator() => m_states.ToArray().GetEnumerator();

        public bool isPlaying => m_playing != null;
        public bool IsPlaying(string name) => m_playing != null && m_playing.name == name;

        // Plays the default clip.
        public bool Play() => clip != null && Play(m_states.Find(s => s.clip == clip));
        public bool Play(string animation) => Play(this[animation]);
        /// <summary>
        /// Switches at once and ignores fadeLength; Unity blends the two animations' weights over
        /// that many seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength = 0.3f) => Play(this[animation]);
        public void Stop() => m_playing = null;

        bool Play(AnimationState state)
        {
            if (state == null) return false;
            m_playing = state;
            return true;
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // isPlaying stays true for the clip's length in unscaled frame time (for ever when looping).
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool m_playing;
        float m_start;

        public void Play()
        {
            m_playing = clip != null;
            m_start = Time.unscaledTime;
        }

        public void Stop() => m_playing = false;

        public bool isPlaying
        {
            get { return m_playing && clip != null && (loop || Time.unscaledTime - m_start < clip.length); }
        }
    }
}
