/*
 * Sends a dialogue event to a PlayMaker state machine when an object named "Player" enters this
 * trigger. The event depends on which character the trigger is set to; any other object is only
 * logged by name.
 */
using UnityEngine;

public class TriggerFiction : MonoBehaviour
{
    public PlayMakerFSM talkLogic;

    public enum Personnage
    {
        Enfant,
        Fabriquant
    }

    public Personnage personnage;

    private void OnTriggerEnter(Collider col)
    {
       
        if (col.gameObject.name == "Player")
        {
            switch (personnage)
            {
                case Personnage.Enfant:

                    talkLogic.SendEvent("Enfant_00");

                    break;

                case Personnage.Fabriquant:

                    talkLogic.SendEvent("Fabriquant");

                    break;
            }
        }

        else 
        {
            Debug.Log(col.gameObject.name);
        }
        
    }
}
