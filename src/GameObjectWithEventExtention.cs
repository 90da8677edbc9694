/*
 * Builds a report of everything in the loaded scenes and assets that sends events to the state
 * machines on a given GameObject. FindAllGOWERelatedToThisFSM fills the caller's list in four
 * passes, and a header entry precedes each pass. Each pass scans every loaded object of one kind
 * through Resources.FindObjectsOfTypeAll, which also returns inactive objects and assets.
 * PlayMaker send actions and reaction collections yield named events. UnityEvent listeners only
 * yield a count, because their arguments are not read. The list is never cleared, so repeated
 * calls append duplicates.
 */
using HutongGames.PlayMaker;
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.Events;

public static class GameObjectWithEventExtention
{
    /// <summary>
    /// Matches an event target to the GameObject either through its owner GameObject value or
    /// through the GameObject of its explicit FSM component. Either route is enough, and when both
    /// are null the result is false.
    /// </summary>
    static Func<FsmEventTarget, GameObject, bool> m_equalsPredicate = (fsmEventTarget, gameObjectTarget) =>
    {
        var target = fsmEventTarget.gameObject;
        var component = fsmEventTarget.fsmComponent;
        if (target != null && target.GameObject.Value != null && target.GameObject.Value == gameObjectTarget)
        {
            return true;
        }

        if (component != null && component.gameObject != null && component.gameObject == gameObjectTarget)
        {
            return true;
        }

        return false;
    };

    public static void FindAllGOWERelatedToThisFSM(this List<GameObjectWithEvent> list, GameObject target)
    {
        // Header entries have a null sender and a label that starts with a slash. They are added
        // even when the pass that follows finds nothing.
        list.Add(new GameObjectWithEvent(null, "/By FSM"));
        list.FindGOWEOnFSM(target);
        list.Add(new GameObjectWithEvent(null, "/By Fiction Event Listener"));
        list.FindGOWEOnFictionEventListener(target);
        list.Add(new GameObjectWithEvent(null, "/By Trigger"));
        list.FindGOWEOnTrigger(target);
        list.Add(new GameObjectWithEvent(null, "/By Reaction Collection"));
        list.FindGOWEOnReaction(target);
    }

    static void FindGOWEOnFictionEventListener(this List<GameObjectWithEvent> list, GameObject target)
    {
        var listeners = Resources.FindObjectsOfTypeAll<FictionEngine.Engine.FictionEventListener>();
        foreach (var listener in listeners)
        {
            // The events are counted rather than named, because only the persistent method name
            // and target are inspected.
            int unknownEventCount = CountSendEventsToFSM(listener.onEventFired, target);
            if (unknownEventCount > 0)
            {
                list.Add(new GameObjectWithEvent(listener.gameObject, unknownEventCount + " Unknown Event"));
            }
        }
    }

    static void FindGOWEOnTrigger(this List<GameObjectWithEvent> list, GameObject target)
    {
        var triggers = Resources.FindObjectsOfTypeAll<Trigger>();
        foreach (var trigger in triggers)
        {
            int unknownEventCount = CountSendEventsToFSM(trigger.onTriggerEnter, target);
            if (unknownEventCount > 0)
            {
                list.Add(new GameObjectWithEvent(trigger.gameObject, unknownEventCount + " Unknown Event on Enter"));
            }
            // Exit listeners are reported as a separate entry from enter listeners on the same
            // trigger.
            unknownEventCount = CountSendEventsToFSM(trigger.onTriggerExit, target);
            if (unknownEventCount > 0)
            {
                list.Add(new GameObjectWithEvent(trigger.gameObject, unknownEventCount + " Unknown Event on Exit"));
            }
        }
    }

    static void FindGOWEOnReaction(this List<GameObjectWithEvent> list, GameObject target)
    {
        var reactionCollections = Resources.FindObjectsOfTypeAll<ReactionCollection>();
        foreach (var reactionCollection in reactionCollections)
        {
            var reactions = reactionCollection.items;
            if (reactions != null)
            {
                foreach (var reaction in reactions)
                {
                    var sendFSMEvent = reaction as SendFsmEventReaction;
                    // Only SendFsmEventReaction items count; other reaction types in the
                    // collection are skipped.
                    if (sendFSMEvent != null && sendFSMEvent.fsm.gameObject == target)
                    {
                        list.Add(new GameObjectWithEvent(reactionCollection.gameObject, sendFSMEvent.eventName));
                    }
                }
            }
        }
    }

    static void FindGOWEOnFSM(this List<GameObjectWithEvent> list, GameObject target)
    {
        var fsms = Resources.FindObjectsOfTypeAll<PlayMakerFSM>();
        foreach (var playMaker in fsms)
        {
            var fsm = playMaker.Fsm;
            var states = fsm.States;
            foreach (var state in states)
            {
                var actions = state.Actions;
                if (actions != null)
                {
                    foreach (var action in actions)
                    {
                        var gowe = GetGOWEfomSendEventAction(action, target, playMaker.gameObject);
                        // The state suffix is appended to every result, including sentinels, but
                        // the null-sender check below drops the sentinels.
                        gowe.eventSent += " from " + state.Name;
                        if (gowe.senderGameObject != null)
                        {
                            list.Add(gowe);
                        }

                    }
                }

            }
        }
    }

    static int CountSendEventsToFSM(UnityEvent uEvent, GameObject target)
    {
        int unkowns = 0;
        // Only persistent listeners, the ones set up in the inspector, are visible here; listeners
        // added at runtime with AddListener are not counted.
        for (int i = 0; i < uEvent.GetPersistentEventCount(); i++)
        {
            // Any persistent call to a method named SendEvent on a component of the target counts,
            // whatever the component type.
            if (uEvent.GetPersistentMethodName(i) == "SendEvent")
            {
                var fsm = uEvent.GetPersistentTarget(i) as Component;
                if (fsm != null && fsm.gameObject == target)
                {
                    unkowns++;
                }
            }
        }
        return unkowns;
    }

    /// <summary>
    /// Returns the sender and event name when a SendEvent or SendEventByName action is aimed at
    /// target. Otherwise it returns a sentinel with a null sender and an empty label.
    /// </summary>
    static GameObjectWithEvent GetGOWEfomSendEventAction(FsmStateAction action, GameObject target, GameObject sender)
    {
        var sendEventAction = action as SendEvent;
        var sendAByNameEventAction = action as SendEventByName;
        if (sendEventAction != null)
        {
            var isEqual = m_equalsPredicate(sendEventAction.eventTarget, target);
            if (isEqual)
                return new GameObjectWithEvent(sender, sendEventAction.sendEvent.Name);
        }
        else if (sendAByNameEventAction != null)
        {
            var isEqual = m_equalsPredicate(sendAByNameEventAction.eventTarget, target);
            if (isEqual)
                return new GameObjectWithEvent(sender, sendAByNameEventAction.sendEvent.Value);
        }
        return new GameObjectWithEvent(null, string.Empty);
    }
}
