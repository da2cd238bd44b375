/*
 * A door that opens on interaction and can be locked behind one required item. TryToOpen checks
 * the player's main inventory, and if the item is missing it plays the locked sound and floats a
 * "needed" message; otherwise it consumes one item and calls Open. Open plays the open animation,
 * removes the blocking collider node, swaps the show and hide object sets and disables the
 * interactor. Start turns the component off, and a locked door's Open turns it back on so Update
 * can fade the chain lock away.
 */
using BelowTheStone;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class Door : MonoBehaviour
{
	[Header("Settings")]
	[SerializeField] private ItemType itemRequirement;
	[SerializeField] private GameObject[] objectsToShow;
	[SerializeField] private GameObject[] objectsToHide;

	[Header("References")]
	[SerializeField] private SpriteAnimation spriteAnimator;
	[SerializeField] private Transform colliderNode;
	[SerializeField] private AudioClip soundOpen;
	[SerializeField] private AudioClip soundUnlockOpen;
	[SerializeField] private AudioClip soundLocked;
	[SerializeField] private GameObject floatingTextPrefab;
	[SerializeField] private Interactor interactor;
	[SerializeField] private SpriteRenderer chainLock;

	private GameObject statusText;
	private bool opened;
	/// <summary>
	/// Starts above 1 so the chain stays fully opaque briefly: at 3 per second it reaches 1 after
	/// 0.25 s and 0 after about 0.58 s.
	/// </summary>
	private float chainFadeValue = 1.75f;

	private void Start()
	{
		foreach (var gameObject in objectsToShow)
			gameObject.gameObject.SetActive(false);
		foreach (var gameObject in objectsToHide)
			gameObject.gameObject.SetActive(true);

		if (itemRequirement)
		{
			interactor.SetInteractKeyword("Unlock");
		}

		if (chainLock)
		{
			chainLock.gameObject.SetActive(itemRequirement);
		}

		// Keeps Update idle until a locked door's Open re-enables the component for the chain
		// fade.
		enabled = false;
	}

	private void Open()
	{
		spriteAnimator.Play("open");
		colliderNode.gameObject.SetActive(false);
		SoundPlayer.PlaySound(itemRequirement ? soundUnlockOpen : soundOpen, SoundPlayer.ChannelType.effect, 1,
			Random.Range(0.9f, 1.1f));

		foreach (var gameObject in objectsToShow)
			gameObject.gameObject.SetActive(true);
		foreach (var gameObject in objectsToHide)
			gameObject.gameObject.SetActive(false);

		opened = true;
		interactor.Disable();

		if (itemRequirement)
		{
			chainLock.GetComponent<SpriteAnimation>().Play("unlock");
			enabled = true;
		}
	}

	public void TryToOpen()
	{
		if (itemRequirement)
		{
			if (!Game.SessionData.PlayerInventory.MainInventory.HasItem(itemRequirement))
			{
				SoundPlayer.PlaySound(soundLocked, SoundPlayer.ChannelType.effect, 1, Random.Range(0.9f, 1.1f));
				// Destroying the previous label keeps repeated failed attempts from stacking
				// floating texts.
				if (statusText)
				{
					Destroy(statusText);
				}

				statusText = Instantiate(floatingTextPrefab, transform.position, Quaternion.identity);
				statusText.GetComponent<TextMeshPro>().text = itemRequirement.DisplayName + " needed";
				return;
			}

			// The item is taken before Open runs, so a door opened through this path always cost
			// one item.
			Game.SessionData.PlayerInventory.MainInventory.RemoveItems(itemRequirement, 1);
		}

		Open();
	}

	private void Update()
	{
		// Update does nothing unless a locked door has been opened and the chain is still visible.
		if (!itemRequirement || !opened || !(chainFadeValue > 0)) return;

		chainFadeValue -= Time.deltaTime * 3;
		if (chainFadeValue < 1)
		{
			if (chainFadeValue < 0)
			{
				// Clamping to zero and disabling the component ends the fade, so Update stops
				// running for good.
				chainFadeValue = 0;
				enabled = false;
			}

			var color = chainLock.color;
			color.a = chainFadeValue;
			chainLock.color = color;
		}
	}
}
