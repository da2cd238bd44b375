/*
 * Turns the notification object on this HUD button on or off.
 */
using UnityEngine;

public class HudButton : MonoBehaviour
{
    [SerializeField] private GameObject notification;

    public void ClearNotification()
    {
        notification.SetActive(false);
    }

    public void ShowNotification()
    {
        notification.SetActive(true);
    }
}
