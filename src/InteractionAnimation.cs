/*
 * Animates a button's image through a frame list while it is hovered or selected, and back down to
 * frame 0 when not. Frames advance at fps per second up to the last frame and step back one at a
 * time afterwards. A hover sound plays on pointer enter and while at frame 0 during selection.
 */
using BelowTheStone;
using BelowTheStone.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InteractionAnimation : MonoBehaviour,
									IPointerEnterHandler,
									IPointerExitHandler
{
	[SerializeField] private float fps = 5.0f;
	[SerializeField] private Image targetImage;
	[SerializeField] private Sprite[] frames;
	[SerializeField] private SoundEffectGroup hoverSound;

	private bool selected;
	private float timer;
	private int frame;
	private Button button;

	private void Awake() {
		button = GetComponent<Button>();
	}

	public void OnPointerEnter(PointerEventData eventData) {
		selected = true;
		SoundPlayer.PlaySound(hoverSound, SoundPlayer.ChannelType.ui);
	}

	public void OnPointerExit(PointerEventData eventData) {
		selected = false;
	}

	private void OnDisable() {
		selected = false;
	}

	private void Update() {

		// Each frame, the selected state is forced to match whether this button is
		// UIInputManager's SelectedObject.
		if (!selected && button == Singleton<UIInputManager>.Current.SelectedObject) {
			selected = true;
		}
		else if (selected && button != Singleton<UIInputManager>.Current.SelectedObject) {
			selected = false;
		}

		if (selected && frame < frames.Length - 1) {
			if (frame == 0 && timer == 0.0f)
				SoundPlayer.PlaySound(hoverSound, SoundPlayer.ChannelType.ui);
			// With fps 5, the timer reaches 1 after 0.2 s and the animation moves one frame.
			// Resetting the timer to 0 drops any overshoot, so each step takes at least 1/fps
			// seconds.
			timer += Time.deltaTime * fps;
			if (timer >= 1.0f) {
				frame++;
				timer = 0.0f;
				targetImage.sprite = frames[frame];
			}
		}
		else if (!selected && frame > 0) {
			// Runs back toward frame 0 at the same rate, so leaving mid-animation reverses from
			// the current frame.
			timer += Time.deltaTime * fps;
			if (timer >= 1.0f) {
				frame--;
				timer = 0.0f;
				targetImage.sprite = frames[frame];
			}
		}
	}
}
