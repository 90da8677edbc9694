// Stand-in for the player's pointer over the UI: clicks, pointer enter/exit and the list of buttons a player could press.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static partial class Host
    {
        static PointerEventData Pointer(GameObject target)
        {
            Vector2 position = Input.mousePosition;
            var hit = new RaycastResult { gameObject = target, worldPosition = target.transform.position, screenPosition = position };
            return new PointerEventData(EventSystem.current)
            {
                button = PointerEventData.InputButton.Left, position = position, pressPosition = position, clickCount = 1,
                clickTime = Time.unscaledTime, pointerEnter = target, rawPointerPress = target, eligibleForClick = true,
                pointerCurrentRaycast = hit, pointerPressRaycast = hit,
            };
        }

        // A click at the mouse position on the target: pointer down, then up, then click, each going to the target or its nearest handling parent.
        public static void Click(GameObject target)
        {
            PointerEventData data = Pointer(target);
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler)
                                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
        }
        public static void Click(Component target) { Click(target.gameObject); }

        // Immediate-mode GUI: the texts OnGUI drew in the last frame, and a click on the button with that text in the next one.
        public static IList<string> GUITexts => GUI.drawn;
        public static void ClickGUI(string text) { GUI.clicks.Add(text); }

        public static void PointerEnter(GameObject target)
        {
            PointerEventData data = Pointer(target);
            for (Transform t = target.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
        }
        public static void PointerExit(GameObject target)
        {
            PointerEventData data = Pointer(target);
            for (Transform t = target.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
        }

        // Active, interactable buttons not hidden by a transparent CanvasGroup or a disabled Canvas, in hierarchy order.
        public static IEnumerable<Button> VisibleButtons()
        {
            return EngineLoop.AllSceneObjects().Where(g => g.transform.parent == null)
                             .SelectMany(g => g.transform.SelfAndDescendants())
                             .SelectMany(t => t.GetComponents<Button>())
                             .Where(b => b.IsActive() && b.IsInteractable() && !HiddenByCanvas(b.transform)
                                         && b.GetComponentsInParent<Canvas>().All(c => c.enabled))
                             .ToList();
        }
    }
}
