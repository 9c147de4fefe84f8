// Stand-in for Unity's UnityEngine animation: AnimationCurve (linear between keys) and an Animator that keeps parameters and a current state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] _keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys { get => (Keyframe[])_keys.Clone(); set { _keys = (Keyframe[])(value ?? new Keyframe[0]).Clone(); Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time)); } }
        public int length => _keys.Length;
        public Keyframe this[int i] => _keys[i];
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));

        /// <summary>Clamped outside the keys; linear between neighbouring keys (tangents ignored).</summary>
        public float Evaluate(float time)
        {
            if (_keys.Length == 0) return 0f;
            if (time <= _keys[0].time) return _keys[0].value;
            for (int i = 1; i < _keys.Length; i++)
            {
                Keyframe a = _keys[i - 1], b = _keys[i];
                if (time <= b.time) return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
            }
            return _keys[_keys.Length - 1].value;
        }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
    }

    /// <summary>
    /// Inert animator: keeps triggers and parameters. A trigger moves the base layer to the state
    /// named after it ("Base Layer.Name"), or to the state <see cref="TriggerStates"/> maps it to.
    /// </summary>
    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> Names = new Dictionary<int, string>();
        /// <summary>Trigger name to state name, standing in for the controllers' transitions; the host fills it.</summary>
        public static readonly Dictionary<string, string> TriggerStates = new Dictionary<string, string>();

        private readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        private string _state = "Entry";
        /// <summary>Every trigger set, in order (hashes).</summary>
        public readonly List<int> triggers = new List<int>();

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            lock (Names) Names[(int)h] = name;
            return (int)h;
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id)
        {
            triggers.Add(id);
            string name;
            lock (Names) if (!Names.TryGetValue(id, out name)) return;
            _state = TriggerStates.TryGetValue(name, out var s) ? s : name;
        }
        public void SetInteger(string name, int value) => _ints[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => _ints[id] = value;
        public int GetInteger(string name) => _ints.TryGetValue(StringToHash(name), out var v) ? v : 0;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { fullPathHash = StringToHash("Base Layer." + _state), shortNameHash = StringToHash(_state) };
    }
}
