// Stand-in for Unity's legacy Animation: bookkeeping of clips and their states (enabled, time,
// weight, speed, layer, wrap mode). A clip the code names is made on first use with the
// placeholder length of 1 s unless the code or host gives one; states advance each frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public enum AnimationBlendMode { Blend, Additive }

    public sealed class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public bool enabled;
        public float time;
        public float speed = 1f;
        public float weight;
        public int layer;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;

        public float length { get { return clip.length; } }

        public float normalizedTime
        {
            get { return length > 0 ? time / length : 0; }
            set { time = value * length; }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> _States = new List<AnimationState>();

        public AnimationClip clip;
        public WrapMode wrapMode;
        public bool playAutomatically = true;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s = _States.FirstOrDefault(x => x.name == name);
                if (s == null)
                {
                    s = new AnimationState { name = name, clip = new AnimationClip { name = name }, wrapMode = wrapMode };
                    _States.Add(s);
                }
                return s;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            this[newName].clip = clip;
        }

        public AnimationClip GetClip(string name) { return this[name].clip; }

        public bool isPlaying { get { return _States.Any(s => s.enabled); } }

        public bool IsPlaying(string name)
        {
            AnimationState s = _States.FirstOrDefault(x => x.name == name);
            return s != null && s.enabled;
        }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState s = this[animation];
            foreach (AnimationState o in _States)
            {
                if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
            }
            s.enabled = true;
            s.time = 0;
            s.weight = 1;
            // Gives true for any name, including one never added, where Unity returns false for a
            // clip it does not hold.
            return true;
        }

        /// <summary>As Play: the fade is not simulated.</summary>
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
        {
            if (IsPlaying(animation)) return;
            Play(animation, mode);
        }

        public void Stop()
        {
            foreach (AnimationState s in _States) Stop(s.name);
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            s.enabled = false;
            s.time = 0;
        }

        public void Rewind()
        {
            foreach (AnimationState s in _States) s.time = 0;
        }

        /// <summary>
        /// Does nothing here, where Unity applies the current states' poses to the object at once.
        /// </summary>
        public void Sample() { }

        void Update()
        {
            foreach (AnimationState s in _States.Where(x => x.enabled).ToArray())
            {
                float before = s.time;
                s.time += Time.deltaTime * s.speed;
                foreach (AnimationEvent e in s.clip._Events.Where(e => e.time > before && e.time <= s.time).ToArray())
                {
                    // Only the int parameter is sent, whatever the event's function takes, where
                    // Unity passes the float, string or object argument the function asks for.
                    gameObject.SendMessage(e.functionName, e.intParameter);
                }
                // The state's own mode, else its clip's, else the component's (as Unity's legacy animation).
                WrapMode wrap = s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip.wrapMode != WrapMode.Default ? s.clip.wrapMode : wrapMode;
                if (s.time < s.length || wrap == WrapMode.Loop || wrap == WrapMode.PingPong || wrap == WrapMode.ClampForever) continue;
                s.enabled = false;
                s.time = 0;
            }
        }

        public IEnumerator GetEnumerator() { return _States.ToArray().GetEnumerator(); }
    }
}
