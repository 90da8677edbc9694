/*
 * Invokes a UnityEvent from keyboard input polled each frame: once when the key is pressed, once
 * when it is released, or every frame while it is held, depending on keyState.
 */
using UnityEngine;
using UnityEngine.Events;

public class KeyCallMethod : MonoBehaviour
{
    public enum KeyState { Pressed, Released, Hold }

    public KeyState keyState;

    public KeyCode key;

    public UnityEvent method;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        switch (keyState)
        {
            case KeyState.Pressed:
                if (Input.GetKeyDown(key))
                {
                    method.Invoke();
                }
                break;
            case KeyState.Released:
                if (Input.GetKeyUp(key))
                {
                    method.Invoke();
                }
                break;
            // Hold fires once per frame, so the call rate follows the frame rate.
            case KeyState.Hold:
                if (Input.GetKey(key))
                {
                    method.Invoke();
                }
                break;
        }
    }
}
