using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone 
{
    /// <summary>
    /// Part of the save data, containing all 
    /// options and state of the player in the game (that should be saved).
    /// 
    /// There are two scripts related to saving and profiles. PlayerProfile 
    /// contains the actual data, it can be translated into a SessionData 
    /// by the SessionData.LoadDataFromPlayerProfile function.
    /// ProfileManager then just saves/loades PlayerProfile as binary to a file.
    /// </summary>
    [System.Serializable]
    public class PlayerProfile
    {
        public SaveData.CharacterDescription characterDescription = new SaveData.CharacterDescription();

        public SaveData.InventoryData bankInventory = new SaveData.InventoryData();
        public SaveData.InventoryData playerInventoryArmor = new SaveData.InventoryData();
        public SaveData.InventoryData playerInventoryMain = new SaveData.InventoryData();

        public int bankGold;

        public List<SaveData.NpcData> npcData = new List<SaveData.NpcData>();
        public List<SaveData.CreatureData> creatureData = new List<SaveData.CreatureData>();

		public int totalMissionsCompleted = 0;
		public int caveLayerReached = 0;

		public int totalCaveEmbarks = 0;
		public int totalSuccessfulEmbarks = 0;
		public int totalDeaths = 0;
			
        public bool[] bankSlots = new bool[GameDefines.MaxBankSlots];

        public SaveData.GameEventsData eventsData = new SaveData.GameEventsData();

        public void SetCharacterName(string name)
        {
            characterDescription.characterName = name;
        }

        public void SetCharacterVisuals(int hairIndex, int beardIndex, int bodyIndex, int hairColor) 
        {
            characterDescription.hairIndex = hairIndex;
            characterDescription.beardIndex = beardIndex;
            characterDescription.bodyIndex = bodyIndex;

            var c = Game.GameDefines.customizationLibrary.GetColor(hairColor);

            characterDescription.hairColorId = c.ID;
            characterDescription.beardColorId = c.ID;
        }

        public void FromSessionData(SessionData data)
		{
			if (data.bankInventory != null) 
			{
				bankInventory.FromInventory(data.bankInventory);
			}
			
			if (data.PlayerInventory.MainInventory != null) 
			{
				playerInventoryMain.FromInventory(data.PlayerInventory.MainInventory);
			}

			if (data.PlayerInventory.ArmorInventory != null) 
			{
				playerInventoryArmor.FromInventory(data.PlayerInventory.ArmorInventory);
			}

			npcData = new List<SaveData.NpcData>(data.npcData);
			creatureData = new List<SaveData.CreatureData>(data.creatureData);

			for (int i = 0; i < data.bankSlotsUnlocked.Length; i++) 
			{
				bankSlots[i] = data.bankSlotsUnlocked[i];
			}

			eventsData.tutorialFinished = Game.SessionData.TutorialFinished;
			
			bankGold = data.bankGold;

			totalMissionsCompleted = data.TotalMissionsCompleted;
			totalCaveEmbarks = data.TotalCaveEmbarks;
			totalSuccessfulEmbarks = data.TotalSuccessfulEmbarks;
			totalDeaths = data.TotalDeaths;
		}
    }
}
