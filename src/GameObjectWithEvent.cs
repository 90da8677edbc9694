/*
 * Pairs a sender GameObject with the name of the event it sent, as one plain value.
 */
using UnityEngine;

public struct GameObjectWithEvent
{
    public GameObject senderGameObject;
    public string eventSent;

    public GameObjectWithEvent(GameObject senderGameObject, string eventSent)
    {
        this.senderGameObject = senderGameObject;
        this.eventSent = eventSent;
    }
}
