/*
 * Writes a default TestPlayer to player.json on the desktop through JsonUtility, with PlayerSerial
 * copying the player's values into its own serialized fields.
 */
using BelowTheStone;
using UnityEngine;
using System.IO;
using System;

public class TestJson : MonoBehaviour
{
	public void SaveFile()
	{
		TestPlayer p = new TestPlayer();

		PlayerSerial serial = new PlayerSerial();
		serial.thePlayer = p;

		string json = JsonUtility.ToJson(serial);

		File.WriteAllText(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "player.json"), json);
	}
}

/// <summary>
/// JsonUtility calls OnBeforeSerialize before writing and OnAfterDeserialize after reading.
/// thePlayer is not serialized and must be set before either call, since both copy through it.
/// </summary>
public class PlayerSerial : ISerializationCallbackReceiver
{
	[NonSerialized]
	public TestPlayer thePlayer;

	public int plyHealth;
	public int Armor;
	public int pMana;

	public float totalMoney;
	public string heldItem;

	public void OnAfterDeserialize()
	{
		thePlayer.health = plyHealth;
		thePlayer.armor = Armor;
		thePlayer.mana = pMana;
		thePlayer.money = totalMoney;
		thePlayer.heldItem = heldItem;
	}

	public void OnBeforeSerialize()
	{
		plyHealth    = thePlayer.health;
		Armor        = thePlayer.armor;
		pMana        = thePlayer.mana;
		totalMoney   = thePlayer.money;
		heldItem     = thePlayer.heldItem;
	}
}

public class TestPlayer
{
	public int health = 100;
	public int armor = 50;
	public int mana = 10;

	public float money = 25.72f;
	public string heldItem = "iron_sword";
}
