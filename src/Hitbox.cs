/*
 * Holds a public link from a hitbox object to a DamageReciever.
 */
using BelowTheStone;
using UnityEngine;

public class Hitbox : MonoBehaviour
{
	public DamageReciever damageReceiver;
}
