// Stand-in for the Unity engine, not the engine: an animator that keeps one current state and its
// normalised time, with no blending and no transitions of its own. Only the members that the
// wallpaper scripts and their host call.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal string stateTag;
        public float normalizedTime;

        public bool IsName(string name)
        {
            return stateName == name;
        }

        public bool IsTag(string tag)
        {
            return stateTag == tag;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        readonly Dictionary<string, (float length, string tag)> states = new Dictionary<string, (float, string)>();
        AnimatorStateInfo current;

        /// <summary>
        /// Not Unity's: the controller asset is not in the project, so the host hands the states in.
        /// The first state added is current at start, as a controller's default state.
        /// </summary>
        public void AddState(string name, float length, string tag)
        {
            states[name] = (length, tag);
            if (states.Count == 1)
                Play(name, 0);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer, float fixedTimeOffset)
        {
            Play(stateName, fixedTimeOffset / states[stateName].length);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            Play(stateName, normalizedTimeOffset);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return current;
        }

        /// <summary>
        /// There is never a next state: the stand-in does not blend.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer)
        {
            return default;
        }

        public void Update(float deltaTime)
        {
            current.normalizedTime += deltaTime * speed / states[current.stateName].length;
        }

        void Play(string name, float normalizedTime)
        {
            current = new AnimatorStateInfo { stateName = name, stateTag = states[name].tag, normalizedTime = normalizedTime };
        }
    }
}
