// Stand-in for PlayMaker's Fsm variable types (values kept and read back, implicit conversions) and FsmVariables.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public abstract class NamedVariable
    {
        public string Name { get; set; }
        public bool UseVariable { get; set; }
        public bool IsNone => UseVariable && string.IsNullOrEmpty(Name);
        public abstract object RawValue { get; set; }
        internal NamedVariable Copy() { return (NamedVariable)MemberwiseClone(); }
    }

    [Serializable]
    public abstract class NamedVariable<T> : NamedVariable
    {
        public T Value { get; set; }
        public override object RawValue { get { return Value; } set { Value = (T)value; } }
        public override string ToString() { return Value == null ? "" : Value.ToString(); }
    }

    [Serializable]
    public class FsmFloat : NamedVariable<float>
    {
        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
    }

    [Serializable]
    public class FsmInt : NamedVariable<int>
    {
        public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
    }

    [Serializable]
    public class FsmBool : NamedVariable<bool>
    {
        public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
    }

    [Serializable]
    public class FsmString : NamedVariable<string>
    {
        public FsmString() { Value = ""; }
        public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
    }

    [Serializable]
    public class FsmVector3 : NamedVariable<Vector3>
    {
        public static implicit operator FsmVector3(Vector3 value) { return new FsmVector3 { Value = value }; }
    }

    [Serializable]
    public class FsmGameObject : NamedVariable<GameObject>
    {
        public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
    }

    [Serializable]
    public class FsmObject : NamedVariable<UnityEngine.Object>
    {
        public static implicit operator FsmObject(UnityEngine.Object value) { return new FsmObject { Value = value }; }
    }

    [Serializable]
    public class FsmEnum : NamedVariable<Enum>
    {
        public static implicit operator FsmEnum(Enum value) { return new FsmEnum { Value = value }; }
    }

    [Serializable]
    public class FsmAnimationCurve
    {
        public AnimationCurve curve = new AnimationCurve();
    }

    [Serializable]
    public class FsmVariables
    {
        static FsmVariables s_global = new FsmVariables();
        public static FsmVariables GlobalVariables => s_global;
        internal static void ResetStandIn() { s_global = new FsmVariables(); }

        readonly List<NamedVariable> m_variables = new List<NamedVariable>();

        public NamedVariable GetVariable(string name) { return m_variables.Find(v => v.Name == name); }
        public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
        public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }
        public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
        public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
        public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }

        // A variable asked for by a name it does not have yet is declared, as the host would in the editor.
        T Get<T>(string name) where T : NamedVariable, new()
        {
            foreach (NamedVariable v in m_variables)
                if (v.Name == name && v is T found) return found;
            var created = new T { Name = name, UseVariable = true };
            m_variables.Add(created);
            return created;
        }

        internal bool Contains(NamedVariable variable) { return m_variables.Contains(variable); }
        /// <summary>
        /// The match needs both the same name and the same runtime type, and an unnamed variable
        /// never matches.
        /// </summary>
        internal NamedVariable Find(NamedVariable like)
        {
            return string.IsNullOrEmpty(like.Name) ? null : m_variables.Find(v => v.Name == like.Name && v.GetType() == like.GetType());
        }
    }
}
