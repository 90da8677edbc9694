using UnityEngine;

public class carnavalDebug : MonoBehaviour
{
    public PlayMakerFSM fSM;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            fSM.SendEvent("Activate");
        }
    }
}
