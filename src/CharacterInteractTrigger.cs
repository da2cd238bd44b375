/*
 * Plays a short icon animation forward when the pointer enters, backward when it leaves, and fires
 * OnCharacterInteract when Interact is called. Pointer state comes from either the EventSystem
 * handlers or the OnMouse callbacks.
 */
using BelowTheStone;
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterInteractTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private InlineTimer bubbleTimer = new();
    private int animDir = -1;

    [SerializeField] private SpriteRenderer iconRenderer;
    [SerializeField] private Sprite[] iconAnimation;
    private int iconFrame;
    private bool labelShown;
    private bool mouseIn;

    public event System.Action OnCharacterInteract;
    
    private void Update()
    {
        bubbleTimer.Update();

        if (bubbleTimer.Running)
        {
            int startFrame = animDir == 1 ? 0 : iconAnimation.Length - 1;
            // Forward runs from frame 0 upward. Backward starts at the last frame and counts down:
            // with 4 frames at NormalizedTime 0.5, 3 + floor(−2) gives frame 1.
            iconFrame = startFrame + Mathf.FloorToInt(bubbleTimer.NormalizedTime * iconAnimation.Length * animDir);
            // Keeps the reverse animation from indexing below frame 0.
            iconFrame = Mathf.Max(iconFrame, 0);
        }

        // Only a change of hover state flips the direction and restarts the 0.2-second timer, so
        // holding the pointer still doesn't restart the animation.
        if (mouseIn && animDir < 1)
        {
            animDir = 1;
            bubbleTimer.Restart(0.2f);
        }
        else if (!mouseIn && animDir > 0)
        {
            animDir = -1;
            bubbleTimer.Restart(0.2f);
        }

        // Once the reverse play has finished, the icon is cleared rather than left on a frame.
        if (animDir == -1 && bubbleTimer.Stopped)
        {
            iconRenderer.sprite = null;
            return;
        }

        iconRenderer.sprite = iconAnimation[iconFrame];
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseIn = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseIn = false;
    }

    public void OnMouseEnter()
    {
        mouseIn = true;
    }

    public void OnMouseLeave()
    {
        mouseIn = false;
    }

    public void Interact()
    {
        OnCharacterInteract?.Invoke();
    }
}
