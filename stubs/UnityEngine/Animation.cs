// Stand-in of the Unity engine: animation data holders (Animation, AnimationState, Animator); nothing moves, and an
// Animator changes state only by its controller's transitions from any state.
using System.Collections.Generic;

namespace UnityEngine
{
    // A clip's state; the stand-in has no clips, so a state has length 0 and ends as soon as it plays.
    public class AnimationState
    {
        internal bool m_Playing;

        public string name { get; internal set; }
        public float length { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        internal Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        internal string m_Default = "";

        // A state is made for a clip name the first time it is asked for.
        public AnimationState this[string name]
        {
            get
            {
                if (!m_States.TryGetValue(name, out AnimationState state))
                {
                    state = new AnimationState { name = name };
                    m_States[name] = state;
                }
                return state;
            }
        }

        public bool Play() => Play(m_Default);

        public bool Play(string animation)
        {
            foreach (AnimationState s in m_States.Values) s.m_Playing = false;
            AnimationState state = this[animation];
            state.time = 0f;
            state.m_Playing = true;
            return true;
        }

        public AnimationState PlayQueued(string animation)
        {
            bool any = false;
            foreach (AnimationState s in m_States.Values) any |= IsPlaying(s.name);
            if (!any) Play(animation);
            return this[animation];
        }

        public void Stop(string name) => this[name].m_Playing = false;

        public void Rewind(string name) => this[name].time = 0f;

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state.m_Playing && state.time < state.length;
        }

        internal override void OnCloned()
        {
            Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
            foreach (KeyValuePair<string, AnimationState> kv in m_States)
                states[kv.Key] = new AnimationState { name = kv.Value.name, length = kv.Value.length, speed = kv.Value.speed };
            m_States = states;
        }
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0
    }

    public enum AvatarIKGoal
    {
        LeftHand = 2,
        RightHand = 3
    }

    public class Avatar : Object
    {
    }

    // Holds what the asset's state machine does in the stand-in: the state it starts in, its transitions from any
    // state, each entered when an integer parameter takes a value, and the states that end by themselves (a clip
    // played once), each going to another state after its length (the host adds them, as the asset would hold them).
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<(string m_Parameter, int m_Value, int m_TagHash)> m_AnyStateTransitions =
            new List<(string, int, int)>();
        internal int m_DefaultTagHash;
        internal readonly Dictionary<int, (float m_Length, int m_ToTagHash)> m_Exits = new Dictionary<int, (float, int)>();
        // The animation events of the states' clips: the function each calls on the animator's object at its time.
        internal readonly List<(int m_TagHash, float m_Time, string m_Function)> m_Events = new List<(int, float, string)>();
    }

    // Plays its base controller's state machine (with other clips): setting the base gives the override its states.
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        RuntimeAnimatorController m_Base;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Base;
            set
            {
                m_Base = value;
                m_AnyStateTransitions.Clear();
                m_Exits.Clear();
                m_DefaultTagHash = value != null ? value.m_DefaultTagHash : 0;
                if (value == null) return;
                m_AnyStateTransitions.AddRange(value.m_AnyStateTransitions);
                foreach (var exit in value.m_Exits) m_Exits[exit.Key] = exit.Value;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        internal float m_NormalizedTime;

        public int tagHash => m_Hash;
    }

    // Keeps the parameters and the state the game plays; of the state machine run the controller's transitions from
    // any state (as a parameter is set) and the exits of the states that end by themselves (as frames run).
    public class Animator : Behaviour
    {
        internal Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        internal Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        internal Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
        internal int m_StateHash;
        internal float m_NormalizedTime;
        internal float m_LookAtWeight;
        internal Vector3 m_LookAtPosition;

        RuntimeAnimatorController m_Controller;

        // Another controller starts its state machine over, in its default state.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set
            {
                if (value == m_Controller) return;
                m_Controller = value;
                m_StateHash = value != null ? value.m_DefaultTagHash : 0;
                m_NormalizedTime = 0f;
                m_StateTime = 0f;
            }
        }
        public Avatar avatar { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool applyRootMotion { get; set; }
        public float speed { get; set; } = 1f;

        // A controller's layers are not known: one base layer when a controller is set.
        public int layerCount => runtimeAnimatorController != null ? 1 : 0;

        public Vector3 rootPosition => transform.position;
        public Quaternion rootRotation => transform.rotation;

        public static int StringToHash(string name) => (int)Crc32(name);

        static uint Crc32(string s)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(s))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }

        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        // A transition of the controller from any state on this value enters its state at once.
        public void SetInteger(string name, int value)
        {
            m_Ints[name] = value;
            if (runtimeAnimatorController == null) return;
            foreach ((string parameter, int condition, int tagHash) in runtimeAnimatorController.m_AnyStateTransitions)
            {
                if (parameter != name || condition != value) continue;
                m_StateHash = tagHash;
                m_NormalizedTime = 0f;
                m_StateTime = 0f;
                return;
            }
        }

        public void SetLayerWeight(int layerIndex, float weight) => m_LayerWeights[layerIndex] = weight;

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_StateHash = stateNameHash;
            m_NormalizedTime = normalizedTime;
            m_StateTime = 0f;
        }

        internal float m_StateTime;

        // Runs each enabled animator's state for the frame at its speed: the state's events whose time passes call
        // their functions, and a state that ends by itself goes on to its next state once its length has run. The frame
        // runs this after the scripts' Update, as the engine animates.
        internal static void StepAll(float deltaTime)
        {
            foreach (Component c in EngineHost.ActiveComponents(typeof(Animator)))
            {
                Animator animator = (Animator)c;
                if (!animator.enabled || animator.m_Controller == null) continue;
                int state = animator.m_StateHash;
                float from = animator.m_StateTime;
                animator.m_StateTime += deltaTime * animator.speed;
                foreach ((int tagHash, float time, string function) in animator.m_Controller.m_Events)
                {
                    if (tagHash == state && from < time && time <= animator.m_StateTime && animator.m_StateHash == state)
                        animator.SendMessage(function);
                }
                if (animator.m_StateHash != state || !animator.m_Controller.m_Exits.TryGetValue(state, out var exit)) continue;
                animator.m_NormalizedTime = animator.m_StateTime / exit.m_Length;
                if (animator.m_StateTime < exit.m_Length) continue;
                animator.m_StateHash = exit.m_ToTagHash;
                animator.m_StateTime = 0f;
                animator.m_NormalizedTime = 0f;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { m_Hash = m_StateHash, m_NormalizedTime = m_NormalizedTime };

        // No transitions run, so there is never a next state.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();

        public void SetLookAtWeight(float weight) => m_LookAtWeight = weight;
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) => m_LookAtWeight = weight;

        public void SetLookAtPosition(Vector3 lookAtPosition) => m_LookAtPosition = lookAtPosition;

        internal override void OnCloned()
        {
            m_Floats = new Dictionary<string, float>(m_Floats);
            m_Ints = new Dictionary<string, int>(m_Ints);
            m_LayerWeights = new Dictionary<int, float>(m_LayerWeights);
        }
    }
}
