/*
 * AnimationEventReceiver invokes its UnityEvent when ReceiveEvent gets its configured name.
 * AnimationEvents offers string-argument methods that find scene objects by name, then walk the
 * Player-tagged object to a transform, set an Animator trigger or play a legacy Animation clip.
 */
using UnityEngine;

public class AnimationEventReceiver : MonoBehaviour {
    [SerializeField] private string m_eventName;
    [SerializeField] private UnityEngine.Events.UnityEvent m_onEvent;

    private void ReceiveEvent(string eventName){
        if (eventName == m_eventName)
            m_onEvent.Invoke();
    }
}

public class AnimationEvents : MonoBehaviour
{
    public void PlayerWalkTo(string transformName)
    {
        Transform dest = GameObject.Find(transformName).transform;
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        if (!player)
            return;

        CharacterMotor motor = player.GetComponent<CharacterMotor>();
        // The speed level stays at 0 during the walk; the delegate passed along with the
        // destination sets it back to 1.
        motor.SetSpeedLevel(0);
        motor.SetPositionAndRotationDestination(dest,
            delegate ()
            {
                motor.SetSpeedLevel(1);
            }
        );
    }

    public void SetAnimatorTrigger(string parameters)
    {
        // The format is "objectName/parameter": "Door/Open" sets the trigger Open on the object
        // named Door.
        string[] arguments = parameters.Split('/');

        Animator animator = GameObject.Find(arguments[0]).GetComponent<Animator>();

        animator.SetTrigger(arguments[1]);
    }

    public void PlayAnimation(string parameters)
    {
        string[] arguments = parameters.Split('/');

        Animation animation = GameObject.Find(arguments[0]).GetComponent<Animation>();

        animation.Play(arguments[1]);
    }
}
