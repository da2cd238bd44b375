/*
 * Shows the gamepad sprite for an action's bound control, plus a modifier binding's sprite when
 * one exists, in child images under "Container". A static list of enabled icons shares one
 * subscription to InputSystem.onActionChange and InputUser.onChange, added when the first icon
 * enables and removed when the last one disables. Those handlers call UpdateControlDisplay on the
 * affected icons. UpdateControlDisplay collects binding paths, or uses the fixed controlPath when
 * no action is set. It then chooses an icon sheet by override device name, current gamepad name or
 * controlPath, and sets the sprites from it.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;

namespace BelowTheStone.UI
{
    public class InputActionIcon : MonoBehaviour
    {
        /// <summary>
        /// Null whenever no icon is enabled; OnEnable creates it again.
        /// </summary>
        static List<InputActionIcon> s_InputActionIcons;

        GameObject container;
        Image controlImage;
        Image modifierImage;
        List<string> controls;
        List<string> modifierControls;
        
        [Tooltip("Reference to action that is to be rebound from the UI.")]
        [SerializeField]
        private InputActionReference m_Action;

        [Tooltip("Control path to use if no action is provided above.")]
        public string controlPath;

        [Tooltip("If checked this icon will be shown for gamepad control scheme only.")]
        public bool gamepadOnly;

        public ControlDevices controlDevices;
        string overrideDevice;
        bool initialized = false;

        /// <summary>
        /// Reference to action that is to be displayed from the UI.
        /// </summary>
        public InputActionReference actionReference { get => m_Action; set { m_Action = value; UpdateControlDisplay(); } }

        void Awake()
        {
            controls = new List<string>();
            modifierControls = new List<string>();
            // Requires children named "Container", "Container/Control Image" and
            // "Container/Modifier Image". If one is missing, Find returns null and the following
            // member access throws.
            container = transform.Find("Container").gameObject;
            controlImage = transform.Find("Container/Control Image").GetComponent<Image>();
            modifierImage = transform.Find("Container/Modifier Image").GetComponent<Image>();
            // Lets UpdateControlDisplay run Awake itself when it is called first, for example
            // through the actionReference setter.
            initialized = true;
        }

        protected void OnEnable()
        {
            if (s_InputActionIcons == null)
                s_InputActionIcons = new List<InputActionIcon>();
            s_InputActionIcons.Add(this);
            // A count of 1 means this is the first enabled icon, so the static handlers are
            // subscribed once however many icons exist.
            if (s_InputActionIcons.Count == 1)
            {
                InputSystem.onActionChange += OnActionChange;
                InputUser.onChange += OnInputDeviceChange;
            }

            UpdateControlDisplay();
        }

        protected void OnDisable()
        {
            s_InputActionIcons.Remove(this);
            // After the last icon disables, the handlers are removed and the list is dropped, so
            // the handlers' null checks see no icons.
            if (s_InputActionIcons.Count == 0)
            {
                s_InputActionIcons = null;
                InputSystem.onActionChange -= OnActionChange;
                InputUser.onChange -= OnInputDeviceChange;
            }
        }

        public void UpdateControlDisplay()
        {
            if (!initialized)
            {
                Awake();
            }
            // With no gamepad connected the container is hidden and no sprite changes, even when
            // gamepadOnly is off.
            if (Gamepad.current is null)
            {
                container.SetActive(false);
                return;
            }
            if (gamepadOnly && !UIInputManager.Current.IsGamepad())
                container.SetActive(false);
            else
                container.SetActive(true);

            // Both lists are rebuilt on every call. Bindings named "modifier" go to
            // modifierControls and all others go to controls, each with the text before the first
            // slash removed.
            controls.Clear();
            modifierControls.Clear();
            var action = m_Action?.action;
            if (action != null)
            {
                for (int i = 0; i < action.bindings.Count; i++)
                {
                    if (action.bindings[i].name == "modifier")
                        modifierControls.Add(action.bindings[i].effectivePath.Substring(action.bindings[i].effectivePath.IndexOf("/") + 1));
                    else
                        controls.Add(action.bindings[i].effectivePath.Substring(action.bindings[i].effectivePath.IndexOf("/") + 1));
                }
            }
            else
                controls.Add(controlPath.Substring(controlPath.IndexOf("/") + 1));

            ControlIcons currentIconSheet = null;

            // The loop does not break, so the last matching mapping wins. When an override is set,
            // only the override name is matched and the gamepad's name is ignored.
            foreach(DeviceMapping mapping in controlDevices.deviceMap)
            {
                if (overrideDevice != null)
                {
                    if (overrideDevice.Contains(mapping.deviceName))
                    {
                        currentIconSheet = mapping.controlIcons;
                    }
                }
                else if (Gamepad.current.name.Contains(mapping.deviceName))
                {
                    currentIconSheet = mapping.controlIcons;
                }
            }

            // The fallback matches device names against the controlPath field, even when an action
            // is assigned.
            if (currentIconSheet == null && controlPath != null)
            {
                foreach(DeviceMapping mapping in controlDevices.deviceMap)
                {
                    if (controlPath.Contains(mapping.deviceName))
                    {
                        currentIconSheet = mapping.controlIcons;
                    }
                }
            }

            if (currentIconSheet != null)
            {
                // If several controls have sprites, the last one found stays on the image. If none
                // is found, the previous sprite is kept.
                foreach (string control in controls)
                {
                    Sprite controlSprite = currentIconSheet.GetSprite(control);
                    if (controlSprite != null)
                    {
                        controlImage.sprite = controlSprite;
                    }
                }
                // The modifier image is hidden first and shown again only when some modifier
                // control has a sprite.
                modifierImage.gameObject.SetActive(false);
                foreach (string control in modifierControls)
                {
                    Sprite controlSprite = currentIconSheet.GetSprite(control);
                    if (controlSprite != null)
                    {
                        modifierImage.sprite = controlSprite;
                        modifierImage.gameObject.SetActive(true);
                    }
                }
            }
        }

        public void SetOverrideDevice(string deviceName)
        {
            // Setting null returns to matching against Gamepad.current. An inactive icon is
            // refreshed by its next OnEnable instead.
            overrideDevice = deviceName;

            if (gameObject.activeInHierarchy)
                UpdateControlDisplay();
        }

        public Sprite GetControlSprite() { return controlImage.sprite; }
        public string GetControlSpriteName() { return controlImage.sprite.name; }

        public Sprite GetModifierSprite() { return modifierImage.sprite; }
        public string GetModifierSpriteName() { return modifierImage.sprite.name; }

        static void OnActionChange(object obj, InputActionChange change)
        {
            // Only binding changes cause a refresh; other action events are ignored.
            if (change != InputActionChange.BoundControlsChanged)
                return;

            if (s_InputActionIcons == null)
                return;

            // Check if it's an action that triggered the change.
            var action = obj as InputAction;
            // obj may be an action, a map or an asset, and each higher level is derived from the
            // one below. For example, when obj is a map, action is null, map is obj and asset is
            // map.asset.
            var map = action != null ? action.actionMap : obj as InputActionMap;
            var asset = map != null ? map.asset : obj as InputActionAsset;
            for (var i = 0; i < s_InputActionIcons.Count; ++i)
            {
                var inputActionIcon = s_InputActionIcons[i];
                var referencedAction = inputActionIcon.actionReference?.action;
                if (referencedAction == null)
                    continue;

                // Skip icons whose action, action map and asset are all unaffected by the change.
                if (referencedAction != action && referencedAction.actionMap != map && referencedAction.actionMap?.asset != asset)
                    continue;

                inputActionIcon.UpdateControlDisplay();
            }
        }

        static void OnInputDeviceChange(InputUser user, InputUserChange change, InputDevice device)
        {
            if (s_InputActionIcons == null)
                return;
            
            // A paired device refreshes every icon unless its string contains "Mouse". A control
            // scheme change always refreshes every icon.
            if (change == InputUserChange.DevicePaired && !device.ToString().Contains("Mouse"))
            {
                for (var i = 0; i < s_InputActionIcons.Count; ++i)
                    s_InputActionIcons[i].UpdateControlDisplay();
            }
            if (change == InputUserChange.ControlSchemeChanged)
            {
                for (var i = 0; i < s_InputActionIcons.Count; ++i)
                    s_InputActionIcons[i].UpdateControlDisplay();
            }
        }
    }
}
