/*
 * Makes a world object interactable, either by the mouse pointer or by being the player's best
 * candidate. Each Update measures range and registers or unregisters the object as a candidate
 * with the client player. It then refreshes the hover effects, checks line of sight when required,
 * shows or hides the shared interaction label, and fires the interact events while the player is
 * interacting. The pointer callbacks only set mouseIn or handle a click, and they read the state
 * left by the latest Update.
 */
using System.Runtime.CompilerServices;
using BelowTheStone;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class Interactor : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerClickHandler
{
	[Header("Settings")]
	[SerializeField]
	private string interactText = "Use";

	[SerializeField]
	private Vector2 interactTextOffset = new Vector2(0f, 1f);

	[SerializeField]
	private float extraInteractRange;

	[SerializeField]
	private bool requireLineOfSight;

	[Header("References")]
	[SerializeField]
	private Collider2D interactCollider;

	[SerializeField]
	private SpriteHoverEffect hoverEffect;

	[SerializeField]
	private CharacterInteractTrigger characterTrigger;

	[Header("Events")]
	[SerializeField]
	private UnityEvent OnInteract;

	[SerializeField]
	private UnityEvent<Vector3> OnInteractFromPosition;

	private bool mouseIn;

	/// <summary>
	/// Never set true in this class, and wherever targeting is tested it counts the same as
	/// mouseIn.
	/// </summary>
	public bool bestCandidate;

	private bool playerInRange;

	private bool hovering;

	private bool lineOfSight;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		playerInRange = InputUtil.IsInInteractionRange(base.transform.position, extraInteractRange);
		// With a gamepad, being within the close range registers the object no matter where the
		// player aims.
		if (PlayerObject.Client.IsGamepad() && InputUtil.IsInCloseInteractionRange(base.transform.position))
		{
			PlayerObject.Client.RegisterInteractionCandiate(this);
		}
		else if (playerInRange)
		{
			// This is the angle between the player-to-object vector and the aim direction.
			// Vector3.Angle returns 0 to 180, so only objects within 30 degrees of the aim
			// register.
			float angle = Vector3.Angle(base.transform.position - PlayerObject.Client.transform.position, PlayerObject.Client.AimDirection);
			if (angle >= -30f && angle <= 30f)
			{
				PlayerObject.Client.RegisterInteractionCandiate(this);
			}
			else
			{
				PlayerObject.Client.UnregisterInteractionCandiate(this);
			}
		}
		else
		{
			PlayerObject.Client.UnregisterInteractionCandiate(this);
		}
		// Read before the label is shown this frame, so the show branch below fires only when the
		// label is not already on this transform.
		bool labelActive = GameplayDefaults.InteractionLabel.IsActiveTransform(base.transform);
		// Runs before the line-of-sight check, so the hover outline and sounds follow range and
		// targeting alone.
		UpdatePointerInteraction();
		lineOfSight = false;
		if (requireLineOfSight && (mouseIn || bestCandidate) && playerInRange)
		{
			Vector3 toPlayer = PlayerObject.Client.transform.position - base.transform.position;
			// Any level collider between the object and the player blocks sight. lineOfSight stays
			// false unless the object is targeted, in range and requires sight.
			if (!Physics2D.Raycast(base.transform.position, toPlayer, toPlayer.magnitude, PhysUtil.levelColliderFilter.layerMask))
			{
				lineOfSight = true;
			}
		}
		if ((mouseIn || bestCandidate) && playerInRange && (lineOfSight || !requireLineOfSight) && !labelActive && !string.IsNullOrEmpty(interactText))
		{
			GameplayDefaults.InteractionLabel.ShowInteractLabel(base.transform, interactTextOffset, interactText);
		}
		else if ((!playerInRange || (!mouseIn && !bestCandidate) || (requireLineOfSight && !lineOfSight)) && labelActive)
		{
			GameplayDefaults.InteractionLabel.Hide();
		}
		// Interaction fires on every frame in which these conditions hold and IsInteracting
		// reports true.
		if ((mouseIn || bestCandidate) && playerInRange && (lineOfSight || !requireLineOfSight) && PlayerObject.Client.IsInteracting())
		{
			Interact();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Disable()
	{
		// Turning off the collider stops further pointer events, and disabling the component stops
		// Update, so this unregistering is the last candidate change.
		interactCollider.enabled = false;
		mouseIn = false;
		bestCandidate = false;
		base.enabled = false;
		if ((bool)hoverEffect)
		{
			hoverEffect.ResetAndDisable();
		}
		PlayerObject.Client.UnregisterInteractionCandiate(this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetInteractKeyword(string newInteractKeyword)
	{
		interactText = newInteractKeyword;
		// Only refreshes a label that is already showing for this object; otherwise the new text
		// appears the next time Update shows the label.
		if (GameplayDefaults.InteractionLabel.IsActiveTransform(base.transform))
		{
			GameplayDefaults.InteractionLabel.ShowInteractLabel(base.transform, interactTextOffset, interactText);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdatePointerInteraction()
	{
		if (playerInRange)
		{
			hoverEffect.ActivateOutline(activate: true);
			// Targeted objects get a stronger outline, 0.75 against 0.25 for objects that are only
			// in range.
			hoverEffect.SetEffectAlpha((mouseIn || bestCandidate) ? 0.75f : 0.25f);
		}
		else
		{
			hoverEffect.ActivateOutline(activate: false);
		}
		if (playerInRange && (mouseIn || bestCandidate))
		{
			// hovering makes the enter and leave effects and sounds play once per transition
			// instead of every frame.
			if (!hovering)
			{
				hovering = true;
				if ((bool)characterTrigger)
				{
					characterTrigger.OnMouseEnter();
				}
				hoverEffect.ActivateInteractionLabel(activate: true);
				SoundPlayer.PlaySound(SoundPlayer.SoundBank.buttonHover.PickRandomSound(), SoundPlayer.ChannelType.ui, 0.7f, 1.2f);
			}
		}
		else if ((!playerInRange || (!mouseIn && !bestCandidate)) && hovering)
		{
			hovering = false;
			if ((bool)characterTrigger)
			{
				characterTrigger.OnMouseLeave();
			}
			hoverEffect.ActivateInteractionLabel(activate: false);
			SoundPlayer.PlaySound(SoundPlayer.SoundBank.buttonHover.PickRandomSound(), SoundPlayer.ChannelType.ui, 0.4f, 0.6f);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnPointerEnter(PointerEventData eventData)
	{
		mouseIn = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnPointerExit(PointerEventData eventData)
	{
		mouseIn = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnPointerClick(PointerEventData eventData)
	{
		// Uses playerInRange and lineOfSight from the last Update, and bestCandidate alone does
		// not allow a click.
		if (mouseIn && playerInRange && (lineOfSight || !requireLineOfSight))
		{
			Interact();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Interact()
	{
		OnInteract.Invoke();
		// Passes the player's current position to listeners that need to know where the
		// interaction came from.
		OnInteractFromPosition.Invoke(PlayerObject.Client.transform.position);
	}
}
