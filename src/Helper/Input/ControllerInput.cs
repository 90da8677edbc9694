using UnityEngine;

namespace Helper.Input
{
    ///<summary>
    /// A controller button, as a joystick key code 
    ///</summary>
    [System.Serializable]
    public class ControllerButton
    {
        public KeyCode code;
    }

    ///<summary>
    /// Reads the controller buttons through Unity's input 
    ///</summary>
    public static class SwitchBasicInput
    {
        public static bool GetButtonDown(KeyCode code)
        {
            return UnityEngine.Input.GetKeyDown(code);
        }

        public static bool GetButtonUp(KeyCode code)
        {
            return UnityEngine.Input.GetKeyUp(code);
        }
    }
}
