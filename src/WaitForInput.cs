/*
 * Raises m_onInput on a left mouse release or when the movement axes leave rest. Start samples the
 * axes, so input already held at start fires only after it is released and pressed again.
 */
using UnityEngine;
using UnityEngine.Events;

public class WaitForInput : MonoBehaviour
{
    [SerializeField] private UnityEvent m_onInput;

    private bool m_zero;

    private void Start()
    {
        m_zero = Mathf.Approximately(0f, Input.GetAxis("Horizontal")) && Mathf.Approximately(0f, Input.GetAxis("Vertical"));
    }

    private void Update()
    {
        bool zero = Mathf.Approximately(0f, Input.GetAxis("Horizontal")) && Mathf.Approximately(0f, Input.GetAxis("Vertical"));
        if (Input.GetMouseButtonUp(0) || (m_zero && !zero))
        {
            m_onInput.Invoke();
        }
        m_zero = zero;
    }
}
