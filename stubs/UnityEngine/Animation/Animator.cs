// Stand-in for UnityEngine.Animator (keeps parameters and the state it was told to play; states advance in game time, nothing moves; each frame runs the IK pass, OnAnimatorIK, keeping the look-at it is given).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Animations;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
    public enum AvatarTarget { Root, Body, LeftFoot, RightFoot, LeftHand, RightHand }

    public struct MatchTargetWeightMask
    {
        public Vector3 positionXYZWeight { get; set; }
        public float rotationWeight { get; set; }
        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
        {
            this.positionXYZWeight = positionXYZWeight;
            this.rotationWeight = rotationWeight;
        }
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
        public int nameHash => Animator.StringToHash(name);
    }

    public struct AnimatorStateInfo
    {
        internal int m_fullPath, m_shortName, m_tag;
        internal float m_normalizedTime, m_length;

        public int fullPathHash => m_fullPath;
        public int shortNameHash => m_shortName;
        public int nameHash => m_fullPath;
        public int tagHash => m_tag;
        public float normalizedTime => m_normalizedTime;
        public float length => m_length;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_fullPath || h == m_shortName; }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_tag; }
    }

    public class Animator : Behaviour
    {
        // A state a host declared (or one Play named without a declaration: one second long, no tag).
        [Serializable]
        class State
        {
            public string name, fullPath;
            public int shortHash, fullHash, tagHash;
            public float length = 1f;
        }

        [Serializable]
        class Layer
        {
            public string name;
            public float weight;
            public List<State> states = new List<State>();
        }

        [Serializable]
        class Attached
        {
            public StateMachineBehaviour behaviour;
            public string state;
            public int layer;
        }

        // Play state; Instantiate copies the reference, so a clone sees another owner and starts fresh, as in Unity.
        class Runtime
        {
            public object owner;
            public bool active;
            public readonly Dictionary<int, object> values = new Dictionary<int, object>();
            public readonly Dictionary<int, string> names = new Dictionary<int, string>();
            public readonly Dictionary<int, AnimatorControllerParameterType> types = new Dictionary<int, AnimatorControllerParameterType>();
            public State[] current;
            public float[] time, transitionEnd;
        }

        static readonly List<Animator> s_all = new List<Animator>();
        static Animator() { EngineLoop.AddUpdateStep(Tick); }
        internal static void ResetStandIn() { s_all.Clear(); }

        readonly List<Layer> m_layers = new List<Layer> { new Layer { name = "Base Layer", weight = 1f } };
        readonly List<AnimatorControllerParameter> m_parameters = new List<AnimatorControllerParameter>();
        readonly List<Attached> m_behaviours = new List<Attached>();
        readonly Transform[] m_bones = new Transform[(int)HumanBodyBones.LastBone];
        Runtime m_runtime;

        public Animator() { s_all.Add(this); }

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        /// <summary>
        /// Always zero, and applyRootMotion changes nothing. In Unity this is the root motion the
        /// last evaluated frame produced.
        /// </summary>
        public Vector3 deltaPosition => Vector3.zero;
        public int layerCount => m_layers.Count;

        // Stand-in only: hosts declare the controller's layers, states, parameters, behaviours and bones.
        public int AddLayer(string name, float weight = 0f)
        {
            m_layers.Add(new Layer { name = name, weight = weight });
            return m_layers.Count - 1;
        }
        // The first state declared on a layer is the one the layer enters when the animator starts.
        public void AddState(string name, float length = 1f, string tag = null, int layer = 0)
        {
            State s = MakeState(name, layer);
            s.length = length;
            s.tagHash = string.IsNullOrEmpty(tag) ? 0 : StringToHash(tag);
            m_layers[layer].states.Add(s);
        }
        public AnimatorControllerParameter AddParameter(string name, AnimatorControllerParameterType type)
        {
            var p = new AnimatorControllerParameter { name = name, type = type };
            m_parameters.Add(p);
            return p;
        }
        public void AddBehaviour(StateMachineBehaviour behaviour, string stateName = null, int layer = 0)
        {
            m_behaviours.Add(new Attached { behaviour = behaviour, state = stateName, layer = layer });
        }
        public void SetBoneTransform(HumanBodyBones bone, Transform transform) { m_bones[(int)bone] = transform; }

        public Transform GetBoneTransform(HumanBodyBones bone) { return bone >= 0 && bone < HumanBodyBones.LastBone ? m_bones[(int)bone] : null; }

        Runtime R
        {
            get
            {
                if (m_runtime == null || !ReferenceEquals(m_runtime.owner, this))
                {
                    m_runtime = new Runtime { owner = this };
                    ResetRuntime(m_runtime);
                }
                if (m_runtime.current.Length < m_layers.Count)
                {
                    Array.Resize(ref m_runtime.current, m_layers.Count);
                    Array.Resize(ref m_runtime.time, m_layers.Count);
                    Array.Resize(ref m_runtime.transitionEnd, m_layers.Count);
                }
                return m_runtime;
            }
        }

        void ResetRuntime(Runtime r)
        {
            r.values.Clear(); r.types.Clear();
            foreach (AnimatorControllerParameter p in m_parameters)
            {
                int h = StringToHash(p.name);
                r.names[h] = p.name;
                r.types[h] = p.type;
                r.values[h] = p.type == AnimatorControllerParameterType.Float ? (object)p.defaultFloat
                    : p.type == AnimatorControllerParameterType.Int ? (object)p.defaultInt : p.defaultBool;
            }
            r.current = new State[m_layers.Count];
            r.time = new float[m_layers.Count];
            r.transitionEnd = new float[m_layers.Count];
        }

        // Unity starts the controller when the animator becomes active and resets it when it is disabled.
        void Sync()
        {
            Runtime r = R;
            bool? now = ActiveWatch.Changed(this, r.active);
            if (now == null) return;
            r.active = now.Value;
            if (!r.active)
            {
                ResetRuntime(r);
                return;
            }
            for (int i = 0; i < m_layers.Count; i++)
                if (r.current[i] == null && m_layers[i].states.Count > 0) Enter(i, m_layers[i].states[0], 0f);
        }

        // Parameters
        static readonly uint[] s_crc = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();
        // CRC-32 of the UTF-8 bytes, as Unity hashes names.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? "")) crc = s_crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return (int)~crc;
        }

        int Key(string name) { int h = StringToHash(name); R.names[h] = name; return h; }
        void Set(int hash, object value, AnimatorControllerParameterType type)
        {
            Runtime r = R;
            r.values[hash] = value;
            // A parameter that was never declared is created on its first set and read back later.
            // Unity warns that the parameter does not exist and keeps nothing.
            if (!r.types.ContainsKey(hash)) r.types[hash] = type;
        }
        T Get<T>(int hash) { return R.values.TryGetValue(hash, out object v) && v is T t ? t : default(T); }

        public void SetFloat(string name, float value) { SetFloat(Key(name), value); }
        public void SetFloat(int id, float value) { Set(id, value, AnimatorControllerParameterType.Float); }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(Key(name), value, dampTime, deltaTime); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(id);
            SetFloat(id, dampTime <= 0f ? value : current + (value - current) * (1f - Mathf.Exp(-deltaTime / dampTime)));
        }
        public float GetFloat(string name) { return GetFloat(Key(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetInteger(string name, int value) { SetInteger(Key(name), value); }
        public void SetInteger(int id, int value) { Set(id, value, AnimatorControllerParameterType.Int); }
        public int GetInteger(string name) { return GetInteger(Key(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetBool(string name, bool value) { SetBool(Key(name), value); }
        public void SetBool(int id, bool value) { Set(id, value, AnimatorControllerParameterType.Bool); }
        public bool GetBool(string name) { return GetBool(Key(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetTrigger(string name) { SetTrigger(Key(name)); }
        /// <summary>
        /// Nothing here consumes a trigger, so it stays set until ResetTrigger. In Unity, the
        /// transition that uses a trigger resets it.
        /// </summary>
        public void SetTrigger(int id) { Set(id, true, AnimatorControllerParameterType.Trigger); }
        public void ResetTrigger(string name) { ResetTrigger(Key(name)); }
        public void ResetTrigger(int id) { Set(id, false, AnimatorControllerParameterType.Trigger); }

        // The declared parameters, then the ones set without a declaration.
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                Runtime r = R;
                var list = new List<AnimatorControllerParameter>(m_parameters);
                foreach (var pair in r.types)
                    if (!m_parameters.Any(p => StringToHash(p.name) == pair.Key))
                        list.Add(new AnimatorControllerParameter { name = r.names.TryGetValue(pair.Key, out string n) ? n : "", type = pair.Value });
                return list.ToArray();
            }
        }

        // Layers
        public string GetLayerName(int layerIndex) { return m_layers[layerIndex].name; }
        public float GetLayerWeight(int layerIndex) { return layerIndex == 0 ? 1f : m_layers[layerIndex].weight; }
        public void SetLayerWeight(int layerIndex, float weight) { if (layerIndex > 0) m_layers[layerIndex].weight = weight; }

        // States
        State MakeState(string name, int layer)
        {
            int dot = name.LastIndexOf('.');
            string shortName = dot >= 0 ? name.Substring(dot + 1) : name;
            string full = dot >= 0 ? name : m_layers[layer].name + "." + name;
            return new State { name = shortName, fullPath = full, shortHash = StringToHash(shortName), fullHash = StringToHash(full) };
        }

        State FindState(int hash, ref int layer)
        {
            for (int i = 0; i < m_layers.Count; i++)
            {
                if (layer >= 0 && i != layer) continue;
                State s = m_layers[i].states.FirstOrDefault(x => x.shortHash == hash || x.fullHash == hash);
                if (s != null) { layer = i; return s; }
            }
            if (layer < 0) layer = 0;
            State current = R.current[layer];
            if (current != null && (hash == 0 || current.shortHash == hash || current.fullHash == hash)) return current;
            // A name or hash no layer declares is still played, as a one-second state with no tag.
            // Unity instead warns that the state could not be found and stays in its current
            // state.
            return new State { shortHash = hash, fullHash = hash };
        }

        State FindState(string name, ref int layer)
        {
            State s = FindState(StringToHash(name), ref layer);
            return s.name != null ? s : MakeState(name, layer);
        }

        /// <summary>
        /// The switch, and its OnStateExit and OnStateEnter calls, happen at once, so
        /// GetCurrentAnimatorStateInfo reports the new state straight after Play or CrossFade. In
        /// Unity the change shows only after the animator's next update.
        /// </summary>
        void Switch(State state, int layer, float normalizedTime, float transitionSeconds)
        {
            Sync();
            Runtime r = R;
            if (float.IsNegativeInfinity(normalizedTime) && r.current[layer] == state) return;
            float start = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            r.transitionEnd[layer] = Time.time + transitionSeconds;
            if (r.current[layer] == state) { r.time[layer] = start * state.length; return; }
            if (r.current[layer] != null) CallBehaviours(layer, (b, info) => { b.OnStateExit(this, info, layer); b.OnStateExit(this, info, layer, default(AnimatorControllerPlayable)); });
            Enter(layer, state, start);
        }

        void Enter(int layer, State state, float normalizedTime)
        {
            Runtime r = R;
            r.current[layer] = state;
            r.time[layer] = normalizedTime * state.length;
            CallBehaviours(layer, (b, info) => { b.OnStateEnter(this, info, layer); b.OnStateEnter(this, info, layer, default(AnimatorControllerPlayable)); });
        }

        void CallBehaviours(int layer, Action<StateMachineBehaviour, AnimatorStateInfo> call)
        {
            State state = R.current[layer];
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(layer);
            foreach (Attached a in m_behaviours.ToList())
                if (a.layer == layer && a.behaviour != null && (a.state == null || StringToHash(a.state) == state.shortHash || StringToHash(a.state) == state.fullHash))
                    call(a.behaviour, info);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            State s = FindState(stateName, ref layer);
            Switch(s, layer, normalizedTime, 0f);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            State s = FindState(stateNameHash, ref layer);
            Switch(s, layer, normalizedTime, 0f);
        }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            State s = FindState(stateName, ref layer);
            Switch(s, layer, float.IsNegativeInfinity(fixedTime) ? fixedTime : fixedTime / s.length, 0f);
        }
        public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            State s = FindState(stateNameHash, ref layer);
            Switch(s, layer, float.IsNegativeInfinity(fixedTime) ? fixedTime : fixedTime / s.length, 0f);
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            State s = FindState(stateName, ref layer);
            Switch(s, layer, normalizedTimeOffset, normalizedTransitionDuration * s.length);
        }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            State s = FindState(stateHashName, ref layer);
            Switch(s, layer, normalizedTimeOffset, normalizedTransitionDuration * s.length);
        }

        public bool IsInTransition(int layerIndex) { Sync(); return Time.time < R.transitionEnd[layerIndex] - 1e-5f; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Sync();
            Runtime r = R;
            State s = r.current[layerIndex];
            if (s == null) return new AnimatorStateInfo { m_length = 1f };
            return new AnimatorStateInfo
            {
                m_fullPath = s.fullHash, m_shortName = s.shortHash, m_tag = s.tagHash, m_length = s.length,
                m_normalizedTime = s.length > 0f ? r.time[layerIndex] / s.length : 0f
            };
        }

        // Advances every layer's state by deltaTime at the animator's speed and calls OnStateUpdate.
        public void Update(float deltaTime)
        {
            Sync();
            Runtime r = R;
            for (int i = 0; i < m_layers.Count; i++)
            {
                if (r.current[i] == null) continue;
                r.time[i] += deltaTime * speed;
                CallBehaviours(i, (b, info) => { b.OnStateUpdate(this, info, i); b.OnStateUpdate(this, info, i, default(AnimatorControllerPlayable)); });
            }
        }

        // Root motion, IK and target matching move nothing here; the look-at the IK pass was given is kept.
        public void ApplyBuiltinRootMotion() { }
        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime = 1f) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f) { lookAtWeight = weight; }
        public void SetLookAtPosition(Vector3 lookAtPosition) { this.lookAtPosition = lookAtPosition; }
        // Stand-in only: what the last IK pass set, for hosts and tests.
        public Vector3 lookAtPosition { get; private set; }
        public float lookAtWeight { get; private set; }

        /// <summary>
        /// OnAnimatorIK goes to each active animator's scripts every frame, once, with layer 0.
        /// Unity calls it only for layers whose IK Pass is turned on.
        /// </summary>
        static void Tick()
        {
            s_all.RemoveAll(a => !IsAlive(a));
            foreach (Animator a in s_all.ToArray())
            {
                if (!IsAlive(a)) continue;
                a.Sync();
                if (!a.R.active) continue;
                a.Update(Time.deltaTime);
                // The IK pass of the base layer: OnAnimatorIK on the animator's object.
                foreach (MonoBehaviour mb in a.GetComponents<MonoBehaviour>())
                    if (IsAlive(mb) && mb.isActiveAndEnabled) Messages.Call(mb, "OnAnimatorIK", 0);
            }
        }
    }
}
