using UnityEngine;

public class ActivateOnlyOnPlatforms : MonoBehaviour
{
    #region Private classes
    [System.Flags]
    private enum Platform
    {
        Windows = 1 << 0,
        Linux = 1 << 1,
        Mac = 1 << 2,
        PC = Windows | Linux | Mac,
        Android = 1 << 3,
        iOS = 1 << 4,
        Mobile = iOS | Android,
        Switch = 1 << 5
    }
    #endregion

    #region Private Fields

    [SerializeField, EnumFlag] private Platform m_platforms;

    #endregion

    #region Unity Callbacks

    private void Awake()
    {
        var activate = false;
#if UNITY_STANDALONE_WIN
        activate = (m_platforms & Platform.Windows) != 0;
#elif UNITY_STANDALONE_LINUX
        activate = (m_platforms & Platform.Linux) != 0;
#elif UNITY_STANDALONE_OSX
        activate = (m_platforms & Platform.Mac) != 0;
#elif UNITY_ANDROID
        activate = (m_platforms & Platform.Android) != 0;
#elif UNITY_IOS
        activate = (m_platforms & Platform.iOS) != 0;
#elif UNITY_SWITCH
        activate = (m_platforms & Platform.Switch) != 0;
#endif

        gameObject.SetActive(activate);
    }

    #endregion
}
