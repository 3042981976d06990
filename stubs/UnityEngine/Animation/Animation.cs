// Stand-in for Unity's legacy Animation (not the real engine): nothing moves. It keeps a state per clip (added
// with AddClip, or the default clip on Play); a playing state's time runs on by its speed in scaled time and
// the state stops at the clip's end. Animation events are not fired: a host or a test calls them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> states = new List<AnimationState>();

        /// <summary>The default clip, played by Play().</summary>
        public AnimationClip clip { get; set; }

        public bool isPlaying => states.Any(s => s.enabled);

        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(clip, newName));
        }

        public int GetClipCount() => states.Count;

        public bool IsPlaying(string name) => this[name]?.enabled == true;

        public bool Play()
        {
            if (clip == null) return false;
            if (!states.Any(s => s.clip == clip)) AddClip(clip, clip.name);
            return Play(states.First(s => s.clip == clip).name, PlayMode.StopSameLayer);
        }

        /// <summary>Starts the named state from its beginning; the stand-in has one layer, so both modes stop the others.</summary>
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState s in states) s.enabled = false;
            state.time = 0;
            state.enabled = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in states)
            {
                s.enabled = false;
                s.time = 0;
            }
        }

        public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();

        private void Update()
        {
            foreach (AnimationState s in states.Where(s => s.enabled))
            {
                s.time += Time.deltaTime * s.speed;
                if (s.time >= s.length)
                {
                    s.enabled = false;
                    s.time = 0;
                }
            }
        }
    }

    public class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; }

        public string name { get; set; }

        public bool enabled { get; set; }

        public float speed { get; set; } = 1f;

        public float time { get; set; }

        public float length => clip != null ? clip.length : 0f;

    }

    public class AnimationClip : Object
    {
        /// <summary>Seconds; Unity reads it from the clip's curves, a host or a test sets it here.</summary>
        public float length { get; set; }
    }
}
