/*
 * Animator state behaviour that, after a random delay on each entry into its state, sets one
 * randomly chosen animator parameter once. OnStateEnter draws the delay and clears the fired flag.
 * OnStateUpdate counts the delay down with frame time. When it runs out, it picks an entry from
 * parameters and calls that entry's Launch, which writes the value that matches the entry's type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CallParameterRandom : StateMachineBehaviour
{
    /// <summary>
    /// One animator parameter write: a name, plus a value field for each supported type, of which
    /// only the one matching parameterType is used.
    /// </summary>
    [Serializable]
    public class Parameter
    {
        public string name;
        [EnumConditionalHide("parameterType", "Float")]
        public float floatValue;
        [EnumConditionalHide("parameterType", "Int")]
        public int intValue;
        [EnumConditionalHide("parameterType", "Bool")]
        public bool boolValue;
        public AnimatorControllerParameterType parameterType = AnimatorControllerParameterType.Trigger;

        public void Launch(Animator animator)
        {
            // A null or empty name makes Launch return at once, so an entry with no name sets
            // nothing.
            if(string.IsNullOrEmpty(name))
            {
                return;
            }
            switch (parameterType)
            {
                case AnimatorControllerParameterType.Float:
                    animator.SetFloat(name, floatValue);
                    break;
                case AnimatorControllerParameterType.Int:
                    animator.SetInteger(name, intValue);
                    break;
                case AnimatorControllerParameterType.Bool:
                    animator.SetBool(name, boolValue);
                    break;
                // Triggers take no value, so all three value fields are ignored for this type,
                // which is also the default.
                case AnimatorControllerParameterType.Trigger:
                    animator.SetTrigger(name);
                    break;
                default:
                    break;
            }
        }
    }

    private float timer = 0;
    /// <summary>
    /// Set once the parameter has fired and cleared only on the next state entry, so each entry
    /// fires at most once.
    /// </summary>
    private bool triggered = false;

    public List<Parameter> parameters = new List<Parameter>();

    /// <summary>
    /// Delay bounds in seconds; the float Random.Range includes both ends, so (1, 2) gives a delay
    /// anywhere from 1 to 2 seconds.
    /// </summary>
    public Vector2 timeRandom = new Vector2(1, 2);

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, UnityEngine.Animations.AnimatorControllerPlayable controller)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex, controller);
        timer = UnityEngine.Random.Range(timeRandom.x, timeRandom.y);
        triggered = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, UnityEngine.Animations.AnimatorControllerPlayable controller)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex, controller);

        if (triggered)
        {
            return;
        }

        timer -= Time.deltaTime;

        if(timer <= 0)
        {
            triggered = true;
            // The int Random.Range excludes its upper bound, so with three entries the index is 0,
            // 1 or 2.
            Parameter p = parameters[UnityEngine.Random.Range(0, parameters.Count)];

            p.Launch(animator);
        }
    }
}
