// Stand-in for Unity's Animator (not the real engine): there is no state machine and nothing moves. The animator
// keeps its parameters (a trigger is a bool that stays set until ResetTrigger, since no transition consumes it),
// reports the clip each layer plays from currentClips, which a host or a test sets as the controller's states
// would, and hands out its controller's state machine behaviours (each animator gets its own copies, as in Unity).
// The behaviours' OnStateEnter/Exit/Update are not called by the stand-in: a host or a test calls them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>The clip playing on each layer, by layer index; null or missing means none.</summary>
        public AnimationClip[] currentClips = new AnimationClip[0];

        /// <summary>The controller's state machine behaviours, as set up by a host or a test.</summary>
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        [NoCopy]
        private List<StateMachineBehaviour> ownBehaviours;

        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;

        public void SetTrigger(string name) => bools[name] = true;

        public void ResetTrigger(string name) => bools[name] = false;

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (layerIndex < 0 || layerIndex >= currentClips.Length || currentClips[layerIndex] == null)
                return new AnimatorClipInfo[0];
            return new[] { new AnimatorClipInfo(currentClips[layerIndex], 1f) };
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            if (ownBehaviours == null)
                ownBehaviours = behaviours.Where(b => b != null).Select(b => Instantiate(b)).ToList();
            return ownBehaviours.OfType<T>().FirstOrDefault();
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public struct AnimatorStateInfo
    {
    }

    public struct AnimatorClipInfo
    {
        public AnimatorClipInfo(AnimationClip clip, float weight)
        {
            this.clip = clip;
            this.weight = weight;
        }

        public AnimationClip clip { get; }

        public float weight { get; }
    }
}
