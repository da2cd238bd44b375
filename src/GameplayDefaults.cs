/*
 * Gives static access to scene-assigned defaults through an instance that Awake records. The
 * interaction label falls back, when no instance exists yet, to a copy instantiated once from the
 * "InteractionLabel" addressable. That copy is loaded synchronously and kept inactive.
 */
using System;
using BelowTheStone;
using UnityEngine;
using Object = UnityEngine.Object;

public class GameplayDefaults : MonoBehaviour
{
	private static GameplayDefaults instance;

	public static InteractionLabel InteractionLabel
	{
		get
		{
			if (instance == null)
			{
				if (temp_interactionLabel == null)
				{
					temp_interactionLabel = Instantiate(UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<GameObject>("InteractionLabel").WaitForCompletion())
						.GetComponent<InteractionLabel>();
					temp_interactionLabel.gameObject.SetActive(false);
				}

				return temp_interactionLabel;
			}

			return instance.interactionLabel;
		}
	}

	/// <summary>
	/// Unlike InteractionLabel, this has no fallback and needs an Awake-ed instance.
	/// </summary>
	public static SessionData SessionData => instance.sessionData;

	[SerializeField] private InteractionLabel interactionLabel;
	[SerializeField] private SessionData sessionData;

	private static InteractionLabel temp_interactionLabel;

	private void Awake()
	{
		instance = this;
		interactionLabel.Hide();
	}
}
