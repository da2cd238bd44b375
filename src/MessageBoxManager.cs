/*
 * Registers the assigned MessageBox as the shared instance when this component starts.
 */
using UnityEngine;

public class MessageBoxManager : MonoBehaviour
{
    [SerializeField]
    private MessageBox messageBox;

    private void Start()
    {
        messageBox.Initialize();
    }
}
