/*
 * Gives an enemy a randomly chosen weapon definition at Start, then exposes that weapon's attack
 * range, hit time and a random attack animation name. Equipping shows the left hand and shows the
 * right hand only for two-handed weapons. It also picks a random sprite and assigns the hand
 * animator controller.
 */
using System;
using UnityEngine;

public class EnemyWeaponEquiper : MonoBehaviour
{
	[Serializable]
	public class WeaponDefinition
	{
		public RuntimeAnimatorController controller;
		public string[] animations;
		public Sprite[] sprites;
		public bool bothHands;
		public float attackRange = 1.5f;
		public float hitTime = 0.3f;
	}

	public string AttackAnimation
	{
		get => GetAttackAnimation();
	}

	/// <summary>
	/// Without an active weapon these fall back to 1.5 and 0.3, matching the WeaponDefinition
	/// defaults.
	/// </summary>
	public float CurrentAttackRange => activeWeapon == null ? 1.5f : activeWeapon.attackRange;
	public float CurrentHitTime => activeWeapon == null ? 0.3f : activeWeapon.hitTime;

	[SerializeField] private WeaponDefinition[] weapons;
	[SerializeField] private CharacterHandsController handsController;
	[SerializeField] private SpriteRenderer weaponSpriteRenderer;

	private WeaponDefinition activeWeapon;


	private void Start()
	{
		EquipRandomWeapon();
	}

	private void EquipRandomWeapon()
	{
		activeWeapon = weapons[UnityEngine.Random.Range(0, weapons.Length)];
		// A null array entry leaves the hands, sprite and controller unchanged.
		if (activeWeapon == null) return;

		handsController.showLeftHand = true;
		handsController.showRightHand = activeWeapon.bothHands;
		weaponSpriteRenderer.sprite = activeWeapon.sprites[UnityEngine.Random.Range(0, activeWeapon.sprites.Length)];
		handsController.HandAnim.runtimeAnimatorController = activeWeapon.controller;
	}

	private string GetAttackAnimation()
	{
		// Equipping is retried here, so callers can ask for an animation before Start has run.
		if (activeWeapon == null)
			EquipRandomWeapon();

		if (activeWeapon == null)
			return "";

		// An empty animation list falls back to the name "swing".
		if (activeWeapon.animations.Length == 0)
			return "swing";

		return activeWeapon.animations[UnityEngine.Random.Range(0, activeWeapon.animations.Length)];
	}
}
