/*
 * Keeps a child shadow under its parent ball. Near the ground the shadow sits at its starting
 * height and scale. Higher up it is raycast onto the ground layers and shrinks with height. Its
 * world rotation is reset each frame so the ball's spin never turns it.
 */
using UnityEngine;

public class BallShadow : MonoBehaviour
{
    public LayerMask ground;

    const float m_additionnalHeight = 0.3f;
    float m_startYPos = 0.0f;
    Transform m_parent;

    Vector3 m_position;
    Vector3 m_startScale;
    Quaternion m_startRot;

    // custom range
    public float minMultipilcator = 0.2f;
    public float distanceFromGround = 15f;

    void Awake()
    {
        m_startYPos = transform.localPosition.y;
        m_parent = transform.parent;

        m_position = transform.localPosition;
        m_startScale = transform.localScale;
        m_startRot = transform.rotation;
    }

    void LateUpdate()
    {
        if (m_parent.position.y < 0.4f)
        {
            transform.position = m_parent.position + Vector3.up * m_startYPos;
            transform.localScale = m_startScale;
        }
        else
        {
            RaycastHit hit;
            if (Physics.Raycast(m_parent.position, Vector3.down, out hit, 40f, ground))
            {
                // pos
                Vector3 impact = hit.point;
                transform.position = impact;

                //scale
                float distance = Vector3.Distance(hit.point, m_parent.position);
                // The factor goes from 1 at contact to minMultipilcator at distanceFromGround and
                // stays there beyond; e.g. 7.5 units up with the defaults gives lerp(1, 0.2, 0.5)
                // = 0.6.
                transform.localScale = m_startScale * Mathf.Lerp(1.0f, minMultipilcator, distance / distanceFromGround);
            }
        }

        transform.rotation = m_startRot;
    }
}
