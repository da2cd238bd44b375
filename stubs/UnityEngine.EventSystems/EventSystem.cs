// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the current event system, and raycasts that report what the host put under the pointer.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        internal static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        public static EventSystem current => s_Systems.Count > 0 ? s_Systems[0] : null;

        void OnEnable()
        {
            s_Systems.Add(this);
        }

        void OnDisable()
        {
            s_Systems.Remove(this);
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject go in InputRuntime.pointerOver)
                if (go != null && go.activeInHierarchy)
                    raycastResults.Add(new RaycastResult { gameObject = go });
        }

        public bool IsPointerOverGameObject()
        {
            var results = new List<RaycastResult>();
            RaycastAll(null, results);
            return results.Count > 0;
        }

        // Calls the handlers of type T on the active object (bubble: or on its nearest parent that has one), as the event system does.
        internal static void Deliver<T>(GameObject target, PointerEventData.InputButton button, bool bubble, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
                return;
            var data = new PointerEventData(current) { position = Input.mousePosition, button = button };
            for (Transform t = target.transform; t != null; t = bubble ? t.parent : null)
            {
                bool handled = false;
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (c is T handler && c != null && (!(c is Behaviour b) || b.isActiveAndEnabled))
                    {
                        call(handler, data);
                        handled = true;
                    }
                }
                if (handled)
                    return;
            }
        }
    }
}
