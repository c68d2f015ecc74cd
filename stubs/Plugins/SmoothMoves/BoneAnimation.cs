// Stand-in for SmoothMoves' bone animation: named clips (length, loop, timed user triggers) set by whoever builds the object; the playing clip advances each frame and fires its triggers.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
    public delegate void UserTriggerDelegate(UserTriggerEvent evt);

    public class UserTriggerEvent
    {
        public string tag;
    }

    public class Sprite { }

    public class AnimationStateSM
    {
        internal BoneAnimation owner;
        internal string name;
        internal float length;
        internal bool loop;
        internal (float time, string tag)[] triggers;
        internal float time;
        internal bool fresh;
        public float speed = 1f;

        // Setting it jumps the clip to that point without firing the triggers on the way.
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set
            {
                time = value * length;
                fresh = false;
                if (owner != null) owner.changes++;
            }
        }
    }

    public class BoneAnimation : MonoBehaviour
    {
        public Color mMeshColor = Color.white;

        readonly List<AnimationStateSM> _clips = new List<AnimationStateSM>();
        AnimationStateSM _playing;
        bool _played;
        UserTriggerDelegate _delegates;
        internal int changes;

        // Host hook: adds a clip; trigger times are seconds from the clip's start.
        public void AddClip(string name, float length, bool loop, params (float time, string tag)[] triggers)
        {
            var sorted = (triggers ?? new (float, string)[0]).Clone() as (float time, string tag)[];
            System.Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
            _clips.Add(new AnimationStateSM { owner = this, name = name, length = length, loop = loop, triggers = sorted });
        }

        public string CurrentClip { get { return _playing != null ? _playing.name : null; } }

        public AnimationStateSM this[string name]
        {
            get { return Find(name) ?? new AnimationStateSM { name = name }; }
        }

        // An unknown clip plays nothing; the clip already playing goes on from where it is.
        public void Play(string name) { Play(Find(name)); }

        public void Play(int index) { Play(index >= 0 && index < _clips.Count ? _clips[index] : null); }

        public void Stop()
        {
            if (_playing != null) _playing.time = 0f;
            _playing = null;
            changes++;
        }

        public void SetMeshColor(Color color) { mMeshColor = color; }

        public void RegisterUserTriggerDelegate(UserTriggerDelegate d) { _delegates += d; }

        AnimationStateSM Find(string name) { return _clips.Find(c => c.name == name); }

        void Play(AnimationStateSM clip)
        {
            if (clip == null) return;
            _played = true;
            if (clip == _playing) return;
            _playing = clip;
            clip.time = 0f;
            clip.fresh = true;
            changes++;
        }

        void Start()
        {
            if (!_played && _clips.Count > 0) Play(_clips[0]);
        }

        void Update()
        {
            AnimationStateSM c = _playing;
            if (c == null) return;
            int version = changes;
            float from = c.fresh ? -1f : c.time;
            float to = c.time + Time.deltaTime * c.speed;
            c.fresh = false;
            while (true)
            {
                bool ends = to >= c.length;
                float upTo = ends ? c.length : to;
                foreach (var tr in c.triggers)
                {
                    if (tr.time <= from || tr.time > upTo) continue;
                    if (_delegates != null) _delegates(new UserTriggerEvent { tag = tr.tag });
                    if (changes != version) return; // a delegate played, stopped or jumped the clip
                }
                if (!ends) { c.time = to; return; }
                if (!c.loop || c.length <= 0f)
                {
                    c.time = 0f;
                    _playing = null;
                    return;
                }
                to -= c.length;
                from = -1f;
            }
        }
    }
}
