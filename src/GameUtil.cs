/*
 * Static helpers shared by gameplay code: bank gold and bank slot checks against the session data,
 * random vectors, item drops spawned as level entities, direction math, and clearing a block tile
 * in the current level. Bank tab checks build on the per-slot check, and both loot drops go
 * through SpawnItem.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using BelowTheStone;

public static class GameUtil
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool TryToSpendBankGold(int amount)
	{
		// Checking first means a failed spend returns false without calling TakeGold, and an
		// amount equal to bankGold still succeeds.
		if (Game.SessionData.bankGold < amount)
		{
			return false;
		}
		Game.SessionData.TakeGold(amount);
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void AddBankGold(int amount)
	{
		Game.SessionData.AddGold(amount);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool BankSlotUnlocked(int bankSlotIndex)
	{
		// Slot 0 and any negative index count as unlocked, and indices at or past MaxBankSlots
		// count as locked without asking the session.
		if (bankSlotIndex <= 0)
		{
			return true;
		}
		if (bankSlotIndex >= GameDefines.MaxBankSlots)
		{
			return false;
		}
		return Game.SessionData.BankSlotUnlocked(bankSlotIndex);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool BankTabUnlocked(int bankTabIndex)
	{
		if (bankTabIndex == 0)
		{
			return true;
		}
		// Tab n covers eight slots starting at (n - 1) * 8, so tab 2 checks slots 8 to 15 and tab
		// 1 includes slot 0, which is always unlocked.
		int firstSlotIndex = (bankTabIndex - 1) * 8;
		for (int i = 0; i < 8; i++)
		{
			if (!BankSlotUnlocked(firstSlotIndex + i))
			{
				return false;
			}
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int BankSlotsUnlocked()
	{
		int count = 0;
		// Slot 0 is always counted, so the result is at least 1 whenever MaxBankSlots is positive.
		for (int i = 0; i < GameDefines.MaxBankSlots; i++)
		{
			if (BankSlotUnlocked(i))
			{
				count++;
			}
		}
		return count;
	}

	public static Vector2 RandomDir
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Vector2 RandomPositionInRange(Vector2 position, float maxOffsetX, float maxOffsetY)
	{
		return position + UnityEngine.Random.Range(-maxOffsetX, maxOffsetX) * Vector2.right + UnityEngine.Random.Range(-maxOffsetY, maxOffsetY) * Vector2.up;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static GameObject SpawnItem(Vector2 location, ItemType item, int stackSize)
	{
		BelowTheStone.LevelSystem.EntityData entityData = BelowTheStone.LevelSystem.LevelUtil.CreateEntity("item_drop", location);
		// The item stack is set on the entity's drop property before SpawnEntity, so the spawned
		// drop already carries it.
		entityData.EntityProperties.SafeGetProperty<BelowTheStone.ItemDropStack>().SetItem(new BelowTheStone.InventorySystem.ItemStack(item, stackSize));
		BelowTheStone.LevelSystem.LevelUtil.SpawnEntity(entityData);
		return entityData.EntityRootObject;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static GameObject DropLoot(Vector2 location, ItemType item, int stackSize)
	{
		GameObject gameObject = SpawnItem(location, item, stackSize);
		// Adds a random push of up to 2 units per second in any direction to scatter the drop.
		gameObject.GetComponent<Rigidbody2D>().velocity += UnityEngine.Random.insideUnitCircle * 2f;
		return gameObject;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void DropLoot(WeightedLoot loot, Vector2 position, float randomDropShiftSpeed = 0f)
	{
		foreach (ItemType lootItem in loot.GetLoot())
		{
			// Null entries from the loot roll are skipped. Each remaining item spawns as its own
			// stack of one, and the default shift speed of 0 adds no velocity.
			if (!(lootItem == null))
			{
				SpawnItem(position, lootItem, 1).GetComponent<Rigidbody2D>().velocity += UnityEngine.Random.insideUnitCircle * randomDropShiftSpeed;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsTutorial()
	{
		return BelowTheStoneMainLogic.CurrentGameState == GameState.Type.tutorial;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Vector2 ForwardToRightVector(Vector2 forward)
	{
		Vector2 result = Vector2.zero;
		// Rotates forward 90 degrees clockwise, so (0, 1) becomes (1, 0) and (1, 0) becomes (0,
		// -1).
		result.x = forward.y;
		result.y = forward.x * -1f;
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Direction GetDirectionFromVector(Vector3 dir)
	{
		// A tie between |x| and |y| falls through to the vertical branch, so a zero vector gives
		// up, and (2, -3) gives down.
		if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
		{
			if (!(dir.x < 0f))
			{
				return Direction.right;
			}
			return Direction.left;
		}
		if (!(dir.y < 0f))
		{
			return Direction.up;
		}
		return Direction.down;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ClearBlockTile(Vector3 position, bool spawnParticles = false)
	{
		BelowTheStone.LevelSystem.Level currentLevel = BelowTheStone.LevelSystem.LevelManager.CurrentLevel;
		BelowTheStone.BlockPosition blockPosition = new BelowTheStone.BlockPosition((Vector2)position);
		BelowTheStone.LevelSystem.BlockTileData blockTile = currentLevel.levelGrid.GetBlockTile(blockPosition);
		// Air tiles are left alone and the method reports false.
		if (blockTile.BlockState.IsAir)
		{
			return false;
		}
		if (spawnParticles)
		{
			// Particles are spawned before BreakBlock, while the tile's block object still exists.
			blockTile.BlockObjectScript.SpawnBreakParticles();
		}
		currentLevel.BreakBlock(blockPosition);
		return true;
	}
}
