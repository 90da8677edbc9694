// Stand-in for Living Birds' lb_Bird: Flee() (or a CrowIsClose message) makes the bird fly up and away from the player over game time, then leave.
using UnityEngine;

public class lb_Bird : MonoBehaviour
{
    public float flySpeed = 4f;
    public float fleeDuration = 5f;

    public bool fleeing { get; private set; }
    Vector3 m_direction;
    float m_fleeStart;

    public void Flee()
    {
        if (fleeing) return;
        fleeing = true;
        m_fleeStart = Time.time;
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Vector3 away = player != null ? transform.position - player.transform.position : transform.forward;
        away.y = 0f;
        if (away.sqrMagnitude < 1e-6f) away = Vector3.forward;
        m_direction = (away.normalized + Vector3.up).normalized;
    }

    // Sent by a crow's proximity trigger: the bird flees.
    void CrowIsClose() { Flee(); }

    void Update()
    {
        if (!fleeing) return;
        transform.position += m_direction * flySpeed * Time.deltaTime;
        if (Time.time - m_fleeStart >= fleeDuration) gameObject.SetActive(false);
    }
}
