// Stand-in host side of the input: the start program and tests set device state and deliver pointer events here.
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.Users;

namespace UnityEngine.InputSystem
{
    public static class HostInput
    {
        // Holds a control down from the next frame on, e.g. "<Keyboard>/e", "<Mouse>/leftButton", "<Gamepad>/buttonSouth".
        public static void Press(string controlPath) => InputRuntime.Set(controlPath, new Vector2(1f, 0f));

        // Lets a held control go from the next frame on.
        public static void Release(string controlPath) => InputRuntime.Set(controlPath, Vector2.zero);

        // Sets a control's value from the next frame on (sticks, "<Mouse>/position"; "<Mouse>/delta" and "/scroll" last one frame; a float control takes x).
        public static void SetValue(string controlPath, Vector2 value) => InputRuntime.Set(controlPath, value);

        // Plugs in a gamepad (Gamepad.current, named as given) and makes "Gamepad" the user's control scheme.
        public static void ConnectGamepad(string name = "Gamepad")
        {
            Gamepad.current = new Gamepad(name);
            InputRuntime.Use(Gamepad.current);
            InputRuntime.BoundControlsChanged();
        }

        // Unplugs the gamepad; a user on "Gamepad" goes back to "Keyboard&Mouse".
        public static void DisconnectGamepad()
        {
            Gamepad gamepad = Gamepad.current;
            if (gamepad == null)
                return;
            Gamepad.current = null;
            InputRuntime.DropGamepadState();
            InputUser.Raise(InputUserChange.DeviceLost, gamepad);
            if (InputRuntime.scheme?.name == "Gamepad")
                InputRuntime.Use(Keyboard.current);
            InputRuntime.BoundControlsChanged();
        }

        // Sets what EventSystem.RaycastAll reports under the pointer, topmost first.
        public static void PointerOver(params GameObject[] objects)
        {
            InputRuntime.pointerOver.Clear();
            InputRuntime.pointerOver.AddRange(objects);
        }

        // Calls OnPointerEnter on every enabled IPointerEnterHandler component of the object and of each of its
        // parents, as Unity's EventSystem does when the pointer enters a child.
        public static void PointerEnter(GameObject target)
        {
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
                EventSystem.Deliver<IPointerEnterHandler>(t.gameObject, PointerEventData.InputButton.Left, false, (h, e) => h.OnPointerEnter(e));
        }

        // Calls OnPointerExit on every enabled IPointerExitHandler component of the object and of each of its parents.
        public static void PointerExit(GameObject target)
        {
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
                EventSystem.Deliver<IPointerExitHandler>(t.gameObject, PointerEventData.InputButton.Left, false, (h, e) => h.OnPointerExit(e));
        }

        // Calls OnPointerDown on the handlers of the object, or of its nearest parent that has one.
        public static void PointerDown(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left) =>
            EventSystem.Deliver<IPointerDownHandler>(target, button, true, (h, e) => h.OnPointerDown(e));

        // Calls OnPointerUp on the handlers of the object, or of its nearest parent that has one.
        public static void PointerUp(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left) =>
            EventSystem.Deliver<IPointerUpHandler>(target, button, true, (h, e) => h.OnPointerUp(e));

        // Calls OnPointerClick on the handlers of the object, or of its nearest parent that has one.
        public static void PointerClick(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left) =>
            EventSystem.Deliver<IPointerClickHandler>(target, button, true, (h, e) => h.OnPointerClick(e));
    }
}
