// Stand-in for the Unity engine: the Animator with its parameters and states, controllers (a name, the
// states its triggers lead to, its first state and its StateMachineBehaviours), override controllers
// and clips. Clips are not played: a state is left when a trigger or Play moves to another.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public AnimationClip(string name) { this.name = name; }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class RuntimeAnimatorController : Object
    {
        readonly Dictionary<string, string> transitions = new Dictionary<string, string>();
        readonly string firstState;
        public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        public RuntimeAnimatorController(string name, string firstState = null)
        {
            this.name = name;
            this.firstState = firstState;
        }

        // The state a trigger leads to, from any state.
        public RuntimeAnimatorController Transition(string trigger, string state)
        {
            transitions[trigger] = state;
            return this;
        }

        internal virtual string FirstState => firstState;
        internal virtual List<StateMachineBehaviour> Behaviours => behaviours;
        internal virtual string TargetOf(string trigger) => transitions.TryGetValue(trigger, out var s) ? s : null;
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimatorOverrideController() : base("AnimatorOverrideController") { }

        public AnimationClip this[string name]
        {
            get { return clips.TryGetValue(name, out var c) ? c : null; }
            set { clips[name] = value; }
        }

        internal override string FirstState => runtimeAnimatorController?.FirstState;
        internal override List<StateMachineBehaviour> Behaviours => runtimeAnimatorController?.Behaviours ?? new List<StateMachineBehaviour>();
        internal override string TargetOf(string trigger) => runtimeAnimatorController?.TargetOf(trigger);
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController controller;
        public float speed = 1f;
        public bool applyRootMotion;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                state = null;
            }
        }

        // The stand-in's view for the host program: the current state and the parameters.
        public string CurrentState => state ?? controller?.FirstState;
        public IReadOnlyDictionary<string, object> Parameters => parameters;

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return (int)h;
            }
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;

        /// <summary>
        /// A trigger that has a Transition target switches the state at once here. In Unity, the
        /// trigger is set and a transition uses it in a later update of the Animator, which then
        /// clears it. A trigger with no target stays stored as true until it is set again.
        /// </summary>
        public void SetTrigger(string name)
        {
            var target = controller?.TargetOf(name);
            if (target != null) Play(target);
            else parameters[name] = true;
        }

        /// <summary>
        /// OnStateExit goes to every behaviour of the controller, on layer 0, before the state
        /// changes. Unity sends it only to the behaviours on the state being left, and its Play
        /// takes effect on the next update.
        /// </summary>
        public void Play(string stateName)
        {
            var old = CurrentState;
            if (old != null && controller != null)
                foreach (var b in controller.Behaviours.ToList())
                    Engine.Call(b, "OnStateExit", this, Info(old), 0);
            state = stateName;
        }

        static AnimatorStateInfo Info(string s) => new AnimatorStateInfo { shortNameHash = s == null ? 0 : StringToHash(s) };

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info(CurrentState);

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
            => CurrentState == null || controller == null ? new AnimatorClipInfo[0]
                : new[] { new AnimatorClipInfo { clip = new AnimationClip(controller.name + CurrentState) } };
    }
}
