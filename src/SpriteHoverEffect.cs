/*
 * Drives an outline sprite for a hoverable object. A static field records which single effect
 * currently owns the shared interaction label. ResetAndDisable hides that label only if this
 * effect owns it. Update copies the mirror renderer's sprite each frame so the outline keeps
 * matching.
 */
using BelowTheStone;
using UnityEngine;
using UnityEngine.EventSystems;

public class SpriteHoverEffect : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public SpriteRenderer spriteRenderer;
	public SpriteRenderer mirrorSpriteRenderer;

	[SerializeField] private UIColorSettings uiColorSettings;

	private static SpriteHoverEffect activeHoverEffect;


	public bool Shown => activeHoverEffect == this;


	private void Start()
	{
		if (spriteRenderer == null)
			spriteRenderer = GetComponentInChildren<SpriteRenderer>();
	}

	private void Update()
	{
		if (mirrorSpriteRenderer)
			spriteRenderer.sprite = mirrorSpriteRenderer.sprite;
	}


	public void SetEffectAlpha(float alpha)
	{
		var color = spriteRenderer.color;
		if (uiColorSettings)
			color = uiColorSettings.canSelectColor;

		color.a = alpha;
		spriteRenderer.color = color;
	}

	public void ActivateOutline(bool activate) => spriteRenderer.enabled = activate;

	public void ActivateInteractionLabel(bool activate)
	{
		// Passing false clears ownership even when another effect holds it.
		activeHoverEffect = activate ? this : null;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
	}

	public void OnPointerExit(PointerEventData eventData)
	{
	}

	public void ResetAndDisable()
	{
		// Hides the shared label only when this effect owns it, leaving another effect's label
		// alone.
		if (activeHoverEffect == this) GameplayDefaults.InteractionLabel.Hide();
		spriteRenderer.enabled = false;
		enabled = false;
	}
}
