/*
 * Turns a humanoid's head toward a target using Animator look-at IK. The target point is rotated
 * around the head bone by rotationOffset, and the look-at weight eases toward 1 while activated
 * and toward 0 otherwise.
 */
using UnityEngine;

public class SkeletonAim : MonoBehaviour
{
    public Transform target = null;
    public Vector3 rotationOffset = new Vector3(0f, 0f, 0f);
    public bool activated = false;

    Animator m_anim;
    Transform m_head;
    float m_lookAtWeight = 0f;

    void Start()
    {
        m_anim = GetComponent<Animator>();
        // Returns null if the Animator has no humanoid head bone, which is then logged.
        m_head = m_anim.GetBoneTransform(HumanBodyBones.Head);
        if (m_head == null)
        {
            Debug.LogError("Bone not found", this.gameObject);
        }
    }

    /// <summary>
    /// Unity calls this only when IK Pass is enabled on the Animator layer.
    /// </summary>
    void OnAnimatorIK()
    {
        if (target == null)
        {
            return;
        }
        m_anim.SetLookAtPosition(VectorUtility.RotateAroundPivot(target.position, m_head.position, rotationOffset));
        // Closes about 1.7 percent of the gap per frame at 60 fps, so the weight approaches 0 or 1
        // without reaching it. It is only updated while a target is set.
        m_lookAtWeight = Mathf.Lerp(m_lookAtWeight, activated ? 1 : 0, Time.deltaTime);
        m_anim.SetLookAtWeight(m_lookAtWeight);
    }

    public void Toggle()
    {
        activated = !activated;
    }
}
