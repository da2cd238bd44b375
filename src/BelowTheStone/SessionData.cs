/*
 * Holds the state of one play session as a ScriptableObject: bank inventory, gold, unlocked bank
 * slots, missions, NPC and creature records and career counters. Clear resets it for a new game,
 * LoadDataFromPlayerProfile copies a saved profile into it, and Update recounts completed missions
 * for the mission and challenge reward properties. Missions move in two stages: AddNewMission
 * queues MissionInfo entries, and GenerateActiveMissions turns the queue into TrackedMission
 * objects and empties it. HandlePlayerDeath drops missions and inventory, gives respawn equipment
 * and saves the profile.
 */
using System.Collections.Generic;
using System;
using Debug = System.Diagnostics.Debug;
using BelowTheStone.InventorySystem;
using UnityEngine;
using BelowTheStone.LevelSystem;
using BelowTheStone.Missions;
using BelowTheStone.Databases;

namespace BelowTheStone
{
	public class SessionData : ScriptableObject
	{
		public InventorySystem.Inventory bankInventory;

		public bool[] bankSlotsUnlocked = new bool[GameDefines.MaxBankSlots];

		public List<MissionInfo> newlyAssignedMissions = new List<MissionInfo>();
		public List<TrackedMission> activeMissions = new List<TrackedMission>();
		public List<SaveData.NpcData> npcData = new List<SaveData.NpcData>();
		public List<SaveData.CreatureData> creatureData = new List<SaveData.CreatureData>();
		public SaveData.GameEventsData eventsData = new SaveData.GameEventsData();
		public int bankGold;
		/// <summary>
		/// Recounted by CheckMissions, so it is only current after Update or CheckMissions has run.
		/// </summary>
		private int completedMissions;
		private double sesionDuration;

		private int caveLayerReached;
		public InventorySystem.PlayerInventory PlayerInventory { get; set; }

		public int TotalCaveEmbarks { get; set; }
		public int TotalSuccessfulEmbarks { get; set; }
		public int TotalMissionsCompleted { get; set; }
		public int TotalDeaths { get; set; }
		public int TotalMissionsAssigned => newlyAssignedMissions.Count;
		public int TotalActiveMissions => activeMissions.Count;
		public double SessionDuration => sesionDuration;
		public int CompletedMissions => completedMissions;
		/// <summary>
		/// False when there are no active missions, so an empty list never counts as all finished.
		/// </summary>
		public bool AllMissionsFinished => TotalActiveMissions > 0 && completedMissions >= TotalActiveMissions;
		public bool AnyMissionsFinished => completedMissions > 0;
		public bool TutorialFinished => eventsData.tutorialFinished;
		public bool MaxMissionsAccepted => TotalMissionsAssigned >= GameDefines.MaxMissions;
		public int CaveLayerReached => caveLayerReached;
		public int BankGold => bankGold;
		/// <summary>
		/// Zero unless two or more missions are complete; otherwise it equals the count, so three
		/// completions give 3.
		/// </summary>
		public int EligibleMissionChallengeRewards => !AnyMissionsFinished || CompletedMissions <= 1 ? 0 : CompletedMissions;
		public IReadOnlyList<TrackedMission> CurrentMissions => activeMissions;

		public void Clear()
		{
			if ( bankInventory == null )
				bankInventory = new InventorySystem.Inventory( GameDefines.BankInvetorySize );
			else
				bankInventory.Clear();

			if ( PlayerInventory == null )
				PlayerInventory = new PlayerInventory();
			else
				PlayerInventory.Clear();

			npcData?.Clear();
			creatureData?.Clear();
			eventsData = new SaveData.GameEventsData();

			bankGold = 0;
			caveLayerReached = 0;
			TotalDeaths = 0;

			// Slot 0 is skipped here because it is set unlocked just below in every case.
			for( int i = 1; i < bankSlotsUnlocked.Length; i++ )
				bankSlotsUnlocked[i] = false;

			bankSlotsUnlocked[0] = true;

			newlyAssignedMissions.Clear();
			activeMissions.Clear();

			sesionDuration = 0;
			completedMissions = 0;
			TotalMissionsCompleted = 0;

			TotalCaveEmbarks = 0;
			TotalSuccessfulEmbarks = 0;

			// Debug equipment is given only when no profile is active and the game state is in
			// game.
			if ( ProfileManager.ActiveProfile == null && GameState.IsGame )
			{
				SetPlayerEquipment( Game.GameDefines.debugEquipment );
			}
		}

		public void LoadDataFromPlayerProfile(PlayerProfile profile)
		{
			// The saved lists are copied into new List objects, so entries added later go into
			// these lists and not into the profile's.
			npcData = new List<SaveData.NpcData>( profile.npcData );
			creatureData = new List<SaveData.CreatureData>( profile.creatureData );

			for( int i = 1; i < bankSlotsUnlocked.Length; i++ )
				bankSlotsUnlocked[i] = profile.bankSlots[i];

			bankSlotsUnlocked[0] = true;

			caveLayerReached = profile.caveLayerReached;

			bankGold = profile.bankGold;

			// Only the tutorial flag is taken from the profile's events data; the rest of
			// eventsData keeps its current values.
			eventsData.tutorialFinished = profile.eventsData.tutorialFinished;

			TotalMissionsCompleted = profile.totalMissionsCompleted;
			TotalCaveEmbarks = profile.totalCaveEmbarks;
			TotalSuccessfulEmbarks = profile.totalSuccessfulEmbarks;
			TotalDeaths = profile.totalDeaths;

			if ( PlayerInventory != null )
			{
				if ( PlayerInventory.ArmorInventory != null )
				{
					PlayerInventory.ArmorInventory.Clear();
					FillInventoryFromSaveData( PlayerInventory.ArmorInventory, profile.playerInventoryArmor );
				}

				if ( PlayerInventory.MainInventory != null )
				{
					PlayerInventory.MainInventory.Clear();
					FillInventoryFromSaveData( PlayerInventory.MainInventory, profile.playerInventoryMain );
				}
			}

			//in case the player is loading from a old save file, this will make sure that the player gets a fresh set of equipment
			if ( !eventsData.tutorialFinished )
			{
				// The main inventory is emptied first, so the fresh-game items are added to an
				// empty inventory.
				PlayerInventory.MainInventory.Clear();
				SetPlayerEquipment( Game.GameDefines.freshGameEquipment );
			}

			if ( bankInventory != null )
			{
				bankInventory.Clear();
				FillInventoryFromSaveData( bankInventory, profile.bankInventory );
			}
		}

		public void CheckMissions()
		{
			// Rebuilt from zero on each call instead of incremented; null entries are skipped.
			completedMissions = 0;

			foreach( var m in activeMissions )
			{
				if ( m == null )
					continue;

				if ( m.MissionComplete )
					completedMissions++;
			}
		}

		public void Update()
		{
			CheckMissions();
		}

		public void UpdateSessionDuration()
		{
			// Uses unscaled time, so changing Time.timeScale does not slow or stop the counter.
			sesionDuration += Time.unscaledDeltaTime;
		}

		public void SetTutorialFinished()
		{
			eventsData.tutorialFinished = true;

			//reset the cave level
			caveLayerReached = 1;
		}

		public void ResetSessionDuration()
		{
			sesionDuration = 0;
		}

		public TrackedMission GetActiveMission( int index )
		{
			// Throws instead of returning null, so callers must stay below TotalActiveMissions.
			if ( index < 0 || index >= activeMissions.Count )
				throw new IndexOutOfRangeException();

			return activeMissions[index];
		}

		public void AddNewMission( MissionInfo newMission )
		{
			newlyAssignedMissions.Add( newMission );
		}

		public void RemoveNewMission( MissionInfo newMission )
		{
			newlyAssignedMissions.Remove( newMission );
		}

		public void GenerateActiveMissions()
		{
			// Earlier tracked missions are discarded before the queued entries are converted, and
			// the queue is emptied afterwards.
			activeMissions.Clear();

			MissionFactory.GenerateTrackedMissionsFromMissionInfoList( newlyAssignedMissions, activeMissions );

			newlyAssignedMissions.Clear();
		}

		public void ClearMissions()
		{
			activeMissions.Clear();
		}

		public void UnlockBankSlot( int bankSlotIndex )
		{
			// There is no bounds check; the index must lie within bankSlotsUnlocked.
			bankSlotsUnlocked[bankSlotIndex] = true;
		}

		public bool BankSlotUnlocked( int index )
		{
			return bankSlotsUnlocked[index];
		}

		public void AddGold( int amount )
		{
			bankGold += amount;
		}

		public void TakeGold( int amount )
		{
			// Taking more than the balance leaves zero instead of a negative value: 30 minus 50
			// gives 0.
			bankGold -= amount;
			if ( bankGold < 0 )
				bankGold = 0;
		}

		public bool NpcVisited( string npcId )
		{
			// GetNpcData adds an entry for an unknown id, so even this query grows npcData.
			return GetNpcData( npcId ).visited;
		}

		public void NPC_SetVisited( string npcId, bool set )
		{
			GetNpcData( npcId ).visited = set;
		}

		public void OnEnemyKilled( CreatureEntityType creature )
		{
			// The first kill creates the creature's entry with kills at 0, which then becomes 1.
			SaveData.CreatureData data = GetCreatureData( creature.NameID, true );
			data.kills++;

			Journal.OnEnemyKilled( creature, data );
		}

		public void SetCreatureBestiaryRank( CreatureEntityType creature, int rank )
		{
			GetCreatureData( creature.NameID, true ).rank = rank;
		}

		public SaveData.CreatureData GetCreatureData( int index )
		{
			// Indices at or above the count give null instead of throwing.
			if ( creatureData == null || creatureData.Count == 0 || index >= creatureData.Count )
				return null;

			return creatureData[index];
		}

		/// <summary>
		/// returns the data entry for a given creature, optionally creating a new one
		/// </summary>
		public SaveData.CreatureData GetCreatureData( string nameId, bool createNewIfDoesntExist )
		{
			//try to find and return an existing entry
			foreach( var item in creatureData )
			{
				if ( item.id == nameId )
					return item;
			}

			// Without creation, an unknown id returns null.
			if ( createNewIfDoesntExist )
			{
				//create a new data entry for this creature type
				var newRecord = new SaveData.CreatureData();
				newRecord.id = nameId;
				newRecord.kills = 0;

				//add it to the list
				creatureData.Add( newRecord );

				return newRecord;
			}

			return null;
		}

		public void SetPlayerEquipment(GameDefines.EquipmentInfo equipment)
		{
			// Armor slots 0 to 3 hold head, shoulders, body and hands; a missing piece empties its
			// slot instead of keeping the old item.
			if ( equipment.head != null )
				PlayerInventory.ArmorInventory.SetStack( 0, new ItemStack( equipment.head, 1 ) );
			else
				PlayerInventory.ArmorInventory.GetSlot( 0 ).SetToEmpty();

			if ( equipment.shoulders != null )
				PlayerInventory.ArmorInventory.SetStack( 1, new ItemStack( equipment.shoulders, 1 ) );
			else
				PlayerInventory.ArmorInventory.GetSlot( 1 ).SetToEmpty();

			if ( equipment.body != null )
				PlayerInventory.ArmorInventory.SetStack( 2, new ItemStack( equipment.body, 1 ) );
			else
				PlayerInventory.ArmorInventory.GetSlot( 2 ).SetToEmpty();

			if ( equipment.hands != null )
				PlayerInventory.ArmorInventory.SetStack( 3, new ItemStack( equipment.hands, 1 ) );
			else
				PlayerInventory.ArmorInventory.GetSlot( 3 ).SetToEmpty();


			// Each stack goes through Copy before AddItem, and the items are added to what the
			// main inventory already holds instead of replacing it.
			foreach( ItemStack stack in equipment.inventory )
			{
				ItemStack copy = stack.Copy();

				PlayerInventory.MainInventory.AddItem( copy );
			}
		}

		SaveData.NpcData GetNpcData( string npcId )
		{
			foreach( var n in npcData )
				if ( n.id == npcId ) return n;

			var v = new SaveData.NpcData();
			v.id = npcId;
			npcData.Add( v );

			return v;
		}

		/// <summary>
		/// Copy the slots data from the save data inventory to the game runtime inventory
		/// </summary>
		private void FillInventoryFromSaveData( InventorySystem.Inventory inventory, SaveData.InventoryData saveData )
		{
			// The slot index i is kept, so items go back to the same positions; null slots are
			// left untouched.
			for( int i = 0; i < saveData.slots.Count; i++ )
			{
				SaveData.ItemData itemData = saveData.slots[i];
				if ( itemData != null )
					inventory.AddNewItemToSlot( BelowTheStone.Databases.ItemDB.GetItem( itemData.id ), itemData.count, i );
			}
		}
		
		/// <summary>
		/// NonSerialized keeps this flag out of the asset's saved data; it starts true.
		/// </summary>
		[NonSerialized]
		public bool survivedCave = true;

		public void HandlePlayerDeath()
		{
			// Marks the run as failed before missions and inventory are wiped.
			Game.SessionData.survivedCave = false;

			Game.SessionData.ClearMissions();
			Game.SessionData.PlayerInventory.Clear();

			// Set after the inventory is cleared, so the respawn kit is all the player carries
			// when the profile is saved.
			Game.SessionData.SetPlayerEquipment( Game.GameDefines.respawnEquipment );


			ProfileManager.SaveActiveProfile();
		}
	}
}
