/*
 * Shows one selectable reward icon. Selecting it turns on a check mark with its animation and
 * makes the icon blink, and both states set the background colour and the icon material. Start
 * shows the icon unselected.
 */
using BelowTheStone;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class ForemanRewardIcon : MonoBehaviour
{
	[SerializeField]
	private Image background;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private ImageAnimation checkMark;

	[SerializeField]
	private Color colorNormal;

	[SerializeField]
	private Color colorSelected;

	[SerializeField]
	private Material materialDisalbed;

	private bool selected;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Start()
	{
		Select(select: false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Select(bool select)
	{
		selected = select;
		// The check mark object is shown only while the icon is selected, and deselecting hides it
		// without a blink.
		checkMark.gameObject.SetActive(select);
		if (select)
		{
			checkMark.Stop(false);
			checkMark.Play("check");
			TransformAnimator.PlayBlinkAnimation(icon.transform, 4f, 0.15f);
		}
		background.color = (selected ? colorSelected : colorNormal);
		// A null material leaves the Image on its default material, so only the unselected icon
		// uses the disabled look.
		icon.material = (selected ? null : materialDisalbed);
	}
}
