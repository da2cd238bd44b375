/*
 * Pickaxe item type adding mining power and tier, and reporting power and damage as its stats
 * text.
 */
using UnityEngine;

public class PickaxeItemType : MeleItemType {

	[Header("Pickaxe Properties")]
	#region PickaxeItemFields
	[SerializeField] private int pickaxePower;
	[SerializeField] private int miningTier;
	#endregion
	
	public int PickaxePower {
		get { return pickaxePower; }
	}

	public int MiningTier {
		get { return miningTier; }
	}

	//UI display of item stats
	public override string Stats {
		get {
			// For example, pickaxePower 3 and Damage 5 give "Mining: 3" and "Damage: 5" on two
			// lines; miningTier is not shown.
			var output = "Mining: " + pickaxePower.ToString() + "\nDamage: " + Damage.ToString();

			return output;
		}
	}

}
