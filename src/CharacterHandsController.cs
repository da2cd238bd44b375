// The hands a character holds items with: their animator, and which of the two hands are drawn.
using UnityEngine;

public class CharacterHandsController : MonoBehaviour
{
    [SerializeField]
    private Animator handAnim;
    [SerializeField]
    private SpriteRenderer leftHandRenderer;
    [SerializeField]
    private SpriteRenderer rightHandRenderer;

    public bool showLeftHand = true;
    public bool showRightHand = true;

    public Animator HandAnim => handAnim;

    private void LateUpdate()
    {
        leftHandRenderer.enabled = showLeftHand;
        rightHandRenderer.enabled = showRightHand;
    }
}
