/*
 * Animator state behaviour that attaches a prop to the character, or clears its props, when its
 * state is entered or after a delay. Each entry first makes sure a PropsManager is found or
 * created on the animator's object. Equip then runs at once when delay is zero, or OnStateUpdate
 * counts the delay down.
 */
using UnityEngine;

public class EquipProp : StateMachineBehaviour
{
    public GameObject propPrefab;
    [ConditionalHide("propPrefab")]
    public HumanBodyBones boneParent;
    [ConditionalHide("propPrefab")]
    public Vector3 positionOffset;
    [ConditionalHide("propPrefab")]
    public Vector3 rotationOffset;
    private PropsManager propsManager;
    public float delay;
    private float timer;
    public bool removeOtherProps = true;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, UnityEngine.Animations.AnimatorControllerPlayable controller)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex, controller);
        Init(animator);
        if (delay == 0)
        {
            Equip();
        }
        else
        {
            timer = delay;
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, UnityEngine.Animations.AnimatorControllerPlayable controller)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex, controller);
        // A timer below -100 is the marker set after equipping, so the countdown ends once per
        // state entry.
        if(delay==0 || timer<-100)
        {
            return;
        }

        timer -= Time.deltaTime;
        if(timer<0)
        {
            // With delay 0.5, the prop is equipped on the first update after half a second, and
            // this value then stops further updates.
            timer = -200;
            Equip();
        }
    }

    void Equip()
    {
        // With no prefab, props are cleared only when removeOtherProps is set; otherwise nothing
        // happens.
        if(propPrefab!=null)
        {
            propsManager.AddProp(propPrefab, boneParent, positionOffset, rotationOffset, removeOtherProps);
        }else if(removeOtherProps)
        {
            propsManager.RemoveAllProps();
        }
    }

    void Init(Animator animator)
    {
        if (propsManager != null) return;

        propsManager = animator.GetComponent<PropsManager>();

        // PropsManager.Init runs only on a manager added here; an existing one is used as found.
        if (propsManager == null)
        {
            propsManager = animator.gameObject.AddComponent<PropsManager>();
            propsManager.Init(animator);
        }
    }
}
