/*
 * Switches footstep sound sets by ground area. When the listener reports a name, the first Area
 * with that name, other than the current one, is handed to the CharacterMotor. The previous area's
 * exit event fires before the new area's enter event. Awake hands over the first entry as the
 * default.
 */
using UnityEngine;

public class Footsteps : AreaEvent 
{
    [System.Serializable]
    public class Area
    {
        public string name;
        public AudioClip[] clips;
        
        public UnityEngine.Events.UnityEvent OnFootstep;
        public UnityEngine.Events.UnityEvent OnEnterArea;
        public UnityEngine.Events.UnityEvent OnExitArea;
    }

    public Area[] areas;
    private CharacterMotor m_motor;

    #region DEBUG

    [Header("Debug")]
    public int areaIndex = -1;

    #endregion

    void Awake()
    {
        m_motor = transform.GetComponentInParent<CharacterMotor>();
        if(m_motor && areas != null && areas.Length > 0)
        {
            m_motor.SetFootstepsClips(areas[0]);
        }
    }

    protected override void OnAreaChanged(string areaName)
    {
        if (areas == null || !m_motor)
            return;

        for (int i = 0; i < areas.Length; i++)
        {
            // Skipping the current index prevents re-entering the same area. A name that matches
            // no entry leaves the motor and index unchanged.
            if (i != areaIndex && areas[i].name == areaName)
            {
                if(areaIndex != -1)
                    areas[areaIndex].OnExitArea.Invoke();

                areaIndex = i;
                m_motor.SetFootstepsClips(areas[i]);

                areas[i].OnEnterArea.Invoke();
                return;
            } 
        }
    }

}
