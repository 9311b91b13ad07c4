// Part of a plain stand-in for the Unity engine, not Unity's code: sound. Nothing is heard; a source keeps
// its settings and knows, from game time, whether its clip is still playing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float seconds;

        internal AudioClip(string name, float lengthSeconds)
        {
            this.name = name;
            seconds = lengthSeconds < 0f ? 0f : lengthSeconds;
        }

        /// <summary>The clip's length in seconds.</summary>
        public float length { get { return seconds; } }

        /// <summary>For the host: a silent clip of that name and length in seconds. (Unity's own Create takes
        /// sample data; the stand-in only needs the length.)</summary>
        public static AudioClip Create(string name, float lengthSeconds) { return new AudioClip(name, lengthSeconds); }
    }

    public class AudioSource : Behaviour
    {
        AudioClip source;
        float pitchValue = 1f;
        bool playing;
        float startPosition;   // clip position (s) at startTime
        float startTime;       // game time when playing last started, was seeked or changed pitch
        float seekPosition;    // where the next Play starts when not playing

        // One-shot sounds started on this source: the clip, its volume scale and the game time.
        internal readonly List<(AudioClip clip, float volumeScale, float at)> oneShots = new List<(AudioClip, float, float)>();

        public float volume = 1f;
        public bool loop;
        /// <summary>Whether the clip plays when the source's object is first activated, before the scripts' Start.</summary>
        public bool playOnAwake = true;

        public AudioClip clip
        {
            get { return source; }
            set
            {
                if (ReferenceEquals(source, value)) return;
                source = value;
                playing = false;
                seekPosition = 0f;
            }
        }

        /// <summary>Playback speed; the clip lasts length / pitch seconds of game time.</summary>
        public float pitch
        {
            get { return pitchValue; }
            set
            {
                if (playing) { startPosition = Position(); startTime = Time.time; }
                pitchValue = value;
            }
        }

        float Position() { return startPosition + (Time.time - startTime) * pitchValue; }

        /// <summary>True from Play until the clip has run out (never while looping); false after Stop, with no
        /// clip, or while the source is disabled or its object inactive.</summary>
        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if (!source || !enabled || !gameObject.activeInHierarchy) { Halt(); return false; }
                if (loop) return true;
                float p = Position();
                if (p >= source.length || p < 0f) { Halt(); return false; }
                return true;
            }
        }

        /// <summary>The playback position in seconds; setting it seeks (also before Play).</summary>
        public float time
        {
            get
            {
                if (!isPlaying) return seekPosition;
                float p = Position(), len = source.length;
                return loop && len > 0f ? Mathf.Repeat(p, len) : p;
            }
            set
            {
                float len = source ? source.length : 0f;
                float p = Mathf.Clamp(value, 0f, len);
                if (isPlaying) { startPosition = p; startTime = Time.time; }
                else seekPosition = p;
            }
        }

        /// <summary>Plays the clip from the start (or from where time was set), restarting it when it plays.</summary>
        public void Play()
        {
            bool wasPlaying = isPlaying;
            if (!source) { playing = false; return; }
            startPosition = wasPlaying ? 0f : seekPosition;
            startTime = Time.time;
            seekPosition = 0f;
            playing = true;
        }

        public void Stop() { Halt(); }

        void Halt()
        {
            playing = false;
            seekPosition = 0f;
        }

        /// <summary>Plays a clip once over whatever plays, leaving clip and isPlaying as they are.</summary>
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!clip) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            oneShots.Add((clip, volumeScale, Time.time));
        }

        /// <summary>Plays the clip at a point in the world: a new object "One shot audio" there with a source
        /// playing it, destroyed when the clip ends.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (!clip) { Debug.LogError("PlayClipAtPoint was called with a null AudioClip."); return; }
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource s = go.AddComponent<AudioSource>();
            s.clip = clip;
            s.volume = volume;
            s.Play();
            Destroy(go, clip.length);
        }
    }

    public class AudioListener : Behaviour { }
}
