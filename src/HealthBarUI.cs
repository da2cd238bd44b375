/*
 * Shows player health two ways: a coloured fill bar with a "value/max" label, and a row of hearts
 * worth heartHpSize hp each. Start reads the player's health and Setup spawns enough hearts to
 * cover max health. Update then calls UpdateBar only when the value changes. While the last full
 * heart is at index 1 or 2, that heart blinks every half second. LateUpdate pins the two
 * decorations to the first and last heart.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BelowTheStone;

public class HealthBarUI : MonoBehaviour
{
	
	[SerializeField] private int heartHpSize = 10;
	[SerializeField] private Window window;

	//for the bar
	[SerializeField] private Image barImage;
	[SerializeField] private TextMeshProUGUI healthNumberLabel;
	[SerializeField] private Color color1, color2, color3;

	//for the hearts
	[Header("Hearts")]
	[SerializeField] private RectTransform heartsContainer;
	[SerializeField] private RectTransform decorLeft, decorRight;
	[SerializeField] private GameObject heartIconPrefab;

	private IHealth health;
	private int lastHealth = -1;
	/// <summary>
	/// Kept as the fallback fill when health is null, through the ?? in UpdateBar.
	/// </summary>
	[SerializeField, Range(0,1)] private float normalizedHealth = -1;

	private int maxHearts = 10;

	/// <summary>
	/// Set to fullHearts - 1 by UpdateBar; the starting value of 10 keeps the heartbeat off until
	/// the first update.
	/// </summary>
	private int lastFullHeartIndex = 10;
	private float heartbeatTimer = 0;


	public bool Shown { get => window ? window.Shown : gameObject.activeSelf; private set {} }

	private void Start()
	{

		
		health = PlayerObject.Client.Health;


		int maxHealth = PlayerObject.Client.Health.MaxHealth;

		Setup(maxHealth);

		lastHealth = health.value;
		UpdateBar();

		window.SetShown();


	}

	private void Update()
	{
		int currentHealth = health.value;

		if (lastHealth != currentHealth) {
			lastHealth = currentHealth;

			UpdateBar();
		}

		// With heartHpSize 10: 25 hp gives index 1 and 35 hp gives index 2, so both blink. 45 hp
		// gives index 3 and 9 hp gives -1, so neither blinks.
		if(lastFullHeartIndex < 3 && lastFullHeartIndex > 0) {
			heartbeatTimer += Time.deltaTime;
			if(heartbeatTimer > 0.5f) {
				heartbeatTimer = 0;
				TransformAnimator.PlayBlinkAnimation(heartsContainer.GetChild(lastFullHeartIndex), 8, 0.2f);
			}
		}

	}

	private void OnValidate()
	{
	}

	//we use seperate functions for simplicity... menial at the moment but it could be updated in the future (deprecated)
	private void UpdateBar()
	{
		
		normalizedHealth = health?.normalized ?? normalizedHealth;
		barImage.fillAmount = normalizedHealth;
		// Colour follows the fill thresholds; for example, 0.3 is not above 0.4 but is above 0.2,
		// so it gets color2.
		if (barImage.fillAmount > 0.4)
			barImage.color = color1;
		else if (barImage.fillAmount > 0.2)
			barImage.color = color2;
		else
			barImage.color = color3;




		if (health != null) {
			heartsContainer.ForceUpdateRectTransforms();
			// For example, 25 hp at 10 per heart gives fullHearts 2 and lastHeartFill 0.5: hearts
			// 0 and 1 are full, heart 2 is half full and the rest are empty.
			int fullHearts = health.value / heartHpSize;
			float lastHeartFill = (float)( health.value % heartHpSize) / (float) heartHpSize;
			for (int i = 0; i < maxHearts; i++) {
				// Each heart's first child must carry the Image whose fillAmount is set.
				Image image = heartsContainer.GetChild(i).GetChild(0).GetComponent<Image>();

				if (i < fullHearts) {
					image.fillAmount = 1;
				}
				else if(i == fullHearts){
					image.fillAmount = lastHeartFill;
				}
				else {
					image.fillAmount = 0;
				}
			}

			lastFullHeartIndex = fullHearts - 1;

			// The cast throws InvalidCastException if the IHealth is not a Health.
			Health playerHealth = (Health) health;
			

			healthNumberLabel.text = String.Format("{0}/{1}",
									 playerHealth.value,
									 playerHealth.MaxHealth);

		}


	}

	private void LateUpdate()
	{
		// Needs at least one heart child; with zero hearts, GetChild throws.
		decorRight.transform.position = heartsContainer.GetChild(heartsContainer.childCount - 1).position;
		decorLeft.transform.position = heartsContainer.GetChild(0).position;
	}


	public void Show(bool show, bool instant = false)
	{
		if (show)
			window.Show(false);
		else
			window.Hide(false);
	}

	private void Setup(int maxHealth)
	{
		// Rounds up; for example, 25 max hp at 10 per heart gives 2 hearts plus 1 for the
		// remainder, so 3 hearts.
		maxHearts = maxHealth / heartHpSize;

		if(maxHealth % heartHpSize > 0) {
			maxHearts++;
		}

		for (int i = 0; i < maxHearts; i++) {
			Instantiate(heartIconPrefab, heartsContainer);
		}
	}
}
