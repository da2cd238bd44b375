/*
 * Places a world-space prompt at an object, built from a keyword plus a key hint, and remembers
 * which transform asked for it so callers can check ownership before hiding.
 */
using BelowTheStone.UI;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class InteractionLabel : MonoBehaviour
{
    private static InteractionLabel instance;

    [SerializeField] private TextMeshPro label;
    [SerializeField] private ControlDevices controlDevices;
    [SerializeField] private InputActionReference interactionInputActionReference;

    private Transform activeTransform;

    public bool Shown => gameObject.activeSelf;

    private void Awake()
    {
        instance = this;
    }

    public void ShowInteractLabel(Transform ownerTransform, Vector2 positionOffset, string keyword)
    {
        // The keyboard hint is a fixed (E); on a gamepad, the label switches to the device's
        // sprite asset and shows the icon bound to the interaction action.
        string keyIcon = " <color=#E9B971>(E)</color>";

        if (Singleton<UIInputManager>.Current.IsGamepad())
        {
            label.spriteAsset = controlDevices.GetCurrentGamepadControlIcons().spriteAsset;
            keyIcon = " <sprite name=\"" + controlDevices.GetCurrentGamepadSpriteNameForAction(interactionInputActionReference) + "\">";
        }

        label.text = keyword + keyIcon;
        _Show(ownerTransform, positionOffset);
    }

    public void Show(Transform ownerTransform, Vector2 positionOffset, string keyword, string key)
    {
        // Unlike ShowInteractLabel, no space is put between the keyword and the key.
        label.text = keyword + "<color=#E9B971>(" + key + ")</color>";
        _Show(ownerTransform, positionOffset);
    }

    private void _Show(Transform ownerTransform, Vector2 positionOffset)
    {
        transform.position = ownerTransform.position + (Vector3)positionOffset;
        gameObject.SetActive(true);
        activeTransform = ownerTransform;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        activeTransform = null;
    }

    /// <summary>
    /// After Hide the stored owner is null, so this returns false for any transform passed in.
    /// </summary>
    public bool IsActiveTransform(Transform owner)
    {
        return activeTransform == owner;
    }
}
