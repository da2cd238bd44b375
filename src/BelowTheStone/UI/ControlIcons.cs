/*
 * Maps the connected gamepad to an icon sheet and looks up display data for individual controls in
 * that sheet. ControlDevices holds a list of device-name entries and picks the sheet whose
 * deviceName is a substring of Gamepad.current's name. For an action, it strips the device prefix
 * from a binding path and asks that sheet for a sprite name. ControlIcons answers lookups by
 * control path. Sprites and sprite names check keyMap first and then controlMap, while display
 * name, position and scale come only from controlMap.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using System.Collections.Generic;
using TMPro;

namespace BelowTheStone.UI
{
    [CreateAssetMenu(menuName = "Config/Control Devices")]
    public class ControlDevices : ScriptableObject
    {
        public List<DeviceMapping> deviceMap;

        public ControlIcons GetCurrentGamepadControlIcons()
        {
            ControlIcons CurrentIconSheet = null;

            // Every entry is checked without breaking, so when several deviceName values match,
            // the last matching entry in the list wins. With no gamepad or no match the result is
            // null.
            foreach (DeviceMapping mapping in deviceMap)
                if (Gamepad.current != null && Gamepad.current.name.Contains(mapping.deviceName))
                    CurrentIconSheet = mapping.controlIcons;

            return CurrentIconSheet;
        }

        public string GetCurrentGamepadSpriteNameForAction(InputActionReference inputActionReference)
        {
            string controlPath = null;
            InputAction inputAction = inputActionReference?.action;
            if (inputAction != null)
            {
                // Later bindings not named "modifier" overwrite earlier ones, so the last such
                // binding's path is used. Only the text after the first slash is kept, so
                // "<Gamepad>/buttonSouth" becomes "buttonSouth". A path with no slash gives
                // IndexOf -1 and is kept whole.
                for (int k = 0; k < inputAction.bindings.Count; k++)
                {
                    if (inputAction.bindings[k].name != "modifier")
                        controlPath = inputAction.bindings[k].effectivePath.Substring(inputAction.bindings[k].effectivePath.IndexOf("/") + 1);
                }
            }

            if (controlPath != null)
            {
                // Null comes back when no sheet matches the current gamepad or the sheet has no
                // entry for the path.
                return GetCurrentGamepadControlIcons()?.GetSpriteName(controlPath);
            }

            return null;
        }
    }

    [CreateAssetMenu(menuName = "Config/Control Icons")]
    public class ControlIcons : ScriptableObject
    {
        /// <summary>
        /// GetSprite and GetSpriteName search this list before controlMap, so an entry here shadows
        /// a controlMap entry with the same path.
        /// </summary>
        public List<ControlIconMapping> keyMap;
        public Sprite layoutSprite;
        public TMP_SpriteAsset spriteAsset;
        public List<ControlIconMapping> controlMap;

        public string GetDisplayName(string controlPath)
        {
            // Paths are compared with ==, an exact case-sensitive match, and the first match wins.
            for (int i = 0; i < controlMap.Count; i++)
            {
                if (controlMap[i].controlPath == controlPath)
                {
                    return controlMap[i].displayName;
                }
            }

            return null;
        }

        public Sprite GetSprite(string controlPath)
        {
            foreach (ControlIconMapping mapping in keyMap)
            {
                if (mapping.controlPath == controlPath)
                {
                    return mapping.sprite;
                }
            }

            for (int i = 0; i < controlMap.Count; i++)
            {
                if (controlMap[i].controlPath == controlPath)
                {
                    return controlMap[i].sprite;
                }
            }

            return null;
        }

        public string GetSpriteName(string controlPath)
        {
            for (int i = 0; i < keyMap.Count; i++)
            {
                if (keyMap[i].controlPath == controlPath)
                {
                    return keyMap[i].sprite.name;
                }
            }

            for (int i = 0; i < controlMap.Count; i++)
            {
                if (controlMap[i].controlPath == controlPath)
                {
                    return controlMap[i].sprite.name;
                }
            }

            return null;
        }

        public Vector2 GetIconPosition(string controlPath)
        {
            for (int i = 0; i < controlMap.Count; i++)
            {
                if (controlMap[i].controlPath == controlPath)
                {
                    return controlMap[i].position;
                }
            }

            // An unknown path gets a zero position.
            return Vector2.zero;
        }

        public Vector3 GetIconScale(string controlPath)
        {
            // Only x and y come from the mapping and z stays 1, so an unknown path yields (1, 1,
            // 1).
            Vector3 retVal = Vector3.one;
            for (int i = 0; i < controlMap.Count; i++)
            {
                if (controlMap[i].controlPath == controlPath)
                {
                    retVal.x = controlMap[i].scale.x;
                    retVal.y = controlMap[i].scale.y;
                    return retVal;
                }
            }

            return retVal;
        }
    }
}
