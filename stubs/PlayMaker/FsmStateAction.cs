// Stand-in for PlayMaker's FsmStateAction (the base of every action; called by the Fsm runner).
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; private set; }
        public GameObject Owner { get; private set; }
        public FsmState State { get; private set; }
        public bool Finished { get; internal set; }

        // Reset runs when the action is made, as the editor calls it when the action is added; the fields
        // it leaves null are then filled with fresh values, as Unity's serializer never leaves them null.
        protected FsmStateAction()
        {
            FillFields();
            Reset();
            FillFields();
        }

        public virtual void Reset() { }
        public virtual void Awake() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnExit() { }

        public void Finish() { Finished = true; }

        public Coroutine StartCoroutine(IEnumerator routine) { return Fsm.m_owner.StartCoroutine(routine); }

        internal void Init(Fsm fsm, FsmState state)
        {
            Fsm = fsm;
            State = state;
            Owner = fsm.GameObject;
            Finished = false;
            FillFields();
        }

        // A copy for an instantiated FSM: variables named in the copy's Fsm are relinked, unnamed ones copied.
        internal FsmStateAction CopyFor(Fsm fsm)
        {
            var copy = (FsmStateAction)MemberwiseClone();
            copy.Fsm = null; copy.State = null; copy.Owner = null; copy.Finished = false;
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // Global variables are left shared with the source action, and a named variable
                // that the target Fsm does not hold is copied rather than linked.
                if (f.IsInitOnly || !(f.GetValue(copy) is NamedVariable v) || FsmVariables.GlobalVariables.Contains(v)) continue;
                f.SetValue(copy, fsm.Variables.Find(v) ?? v.Copy());
            }
            return copy;
        }

        void FillFields()
        {
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.IsInitOnly) continue;
                Type type = f.FieldType;
                object value = f.GetValue(this);
                if (type.IsArray && IsFsmData(type.GetElementType()))
                {
                    var array = (Array)value;
                    if (array == null) f.SetValue(this, Array.CreateInstance(type.GetElementType(), 0));
                    else for (int i = 0; i < array.Length; i++) if (array.GetValue(i) == null) array.SetValue(NewValue(type.GetElementType(), f), i);
                }
                else if (value == null && IsFsmData(type)) f.SetValue(this, NewValue(type, f));
            }
        }

        static bool IsFsmData(Type t)
        {
            return !t.IsAbstract && (typeof(NamedVariable).IsAssignableFrom(t) || t == typeof(FsmOwnerDefault) || t == typeof(FsmEventTarget) || t == typeof(FsmAnimationCurve));
        }

        static object NewValue(Type type, FieldInfo field)
        {
            object value = Activator.CreateInstance(type);
            if (value is NamedVariable v)
            {
                var hint = (UIHintAttribute)Attribute.GetCustomAttribute(field, typeof(UIHintAttribute));
                v.UseVariable = hint != null && hint.Hint == UIHint.Variable;
                var objectType = (ObjectTypeAttribute)Attribute.GetCustomAttribute(field, typeof(ObjectTypeAttribute));
                if (v is FsmEnum e && objectType != null && objectType.ObjectType.IsEnum) e.Value = (Enum)Enum.ToObject(objectType.ObjectType, 0);
            }
            return value;
        }
    }
}
